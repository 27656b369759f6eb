/*
 * Modal message dialog owned by the main window that widens itself for long messages and closes
 * with DialogResult true from its button.
 */
using System.Windows;
using System.Windows.Input;

namespace JalviLor.Windows.Dialogs
{
    /// <summary>
    /// Interaction logic for DialogInfo.xaml
    /// </summary>
    public partial class DialogInfo : Window
    {
        public DialogInfo() : this("Info", "") { }

        public DialogInfo(string title, string message)
        {
            InitializeComponent();
            // Close window with Ctrl+W, Command+W
            CommandBindings.Add(new CommandBinding(Microsoft.Windows.Shell.SystemCommands.CloseWindowCommand, delegate { Close(); }));

            Title = title;
            Owner = Application.Current.MainWindow;
            lTitle.Text = message;

            // Width steps with message length: over 4000 characters gives 1000, over 2000 gives
            // 800, and over 1000 gives 600. For example, 1500 characters gives 600 and exactly
            // 2000 still gives 600, while a short or null message keeps the XAML width.
            if (message?.Length > 4000)
                Width = 1000;
            else if (message?.Length > 2000)
                Width = 800;
            else if (message?.Length > 1000)
                Width = 600;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
