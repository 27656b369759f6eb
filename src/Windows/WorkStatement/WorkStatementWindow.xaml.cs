using System.Windows;

namespace JalviLor.Windows.WorkStatement
{
    /// <summary>
    /// Interaction logic for WorkStatementWindow.xaml
    /// </summary>
    public partial class WorkStatementWindow : Window
    {
        public WorkStatementWindow(string endpoint)
        {
            InitializeComponent();
        }
    }
}
