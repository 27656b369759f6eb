/*
 * Modal yes/no dialog owned by the main window that shows a title and a message and closes with
 * DialogResult true on confirm and false on cancel.
 */
using System.Windows;
using System.Windows.Input;

namespace JalviLor.Windows.Dialogs
{
    /// <summary>
    /// Interaction logic for DialogConfirm.xaml
    /// </summary>
    public partial class DialogConfirm : Window
    {
        /// <summary>
        /// Defaults to the caption "Confirm?" and an empty message.
        /// </summary>
        public DialogConfirm() : this("Confirm?", "") { }

        public DialogConfirm(string title, string message)
        {
            InitializeComponent();
            Title = title;

            // Close window with Ctrl+W, Command+W
            CommandBindings.Add(new CommandBinding(Microsoft.Windows.Shell.SystemCommands.CloseWindowCommand, delegate { Close(); }));

            Owner = Application.Current.MainWindow;
            // The message goes into lTitle, while the title argument sets the window caption.
            lTitle.Text = message;
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
