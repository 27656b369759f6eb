// Stand-in for Microsoft.Windows.Shell (the WPF shell integration library), which no registry
// serves: only the command the dialogs bind, handed on to WPF's own.
using System.Windows.Input;

namespace Microsoft.Windows.Shell
{
    public static class SystemCommands
    {
        public static RoutedCommand CloseWindowCommand => System.Windows.SystemCommands.CloseWindowCommand;
    }
}
