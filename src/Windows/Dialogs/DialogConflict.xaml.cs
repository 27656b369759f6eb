/*
 * Asks the user how to resolve a conflict and reports the choice through DialogConflictState,
 * which callers read after the dialog closes. The state starts as Cancel and stays Cancel when the
 * window is closed with the close command. btnSolve_Click replaces it with the checked option.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JalviLor.Windows.Dialogs
{
    /// <summary>
    /// Interaction logic for DialogConflict.xaml
    /// </summary>
    public partial class DialogConflict : Window
    {
        public DialogConflictStates DialogConflictState { get; set; }

        public DialogConflict(string title, string message)
        {
            InitializeComponent();
            // Close window with Ctrl+W, Command+W
            CommandBindings.Add(new CommandBinding(Microsoft.Windows.Shell.SystemCommands.CloseWindowCommand, (s, e) =>
            {
                DialogConflictState = DialogConflictStates.Cancel;
                Close();
            }));

            Owner = Application.Current.MainWindow;
            lTitle.Text = title;
            lMessage.Text = message;
            // Cancel is set here so that any way of closing without a pick reports Cancel.
            DialogConflictState = DialogConflictStates.Cancel;
        }

        /// <summary>
        /// If no radio button is checked, the state keeps its Cancel default even though
        /// DialogResult is true, so DialogResult true alone does not mean an option was picked.
        /// </summary>
        private void btnSolve_Click(object sender, RoutedEventArgs e)
        {
            if (rbOverwrite.IsChecked == true)
                DialogConflictState = DialogConflictStates.Overwrite;
            else if (rbDownloadNewer.IsChecked == true)
                DialogConflictState = DialogConflictStates.DownloadNewer;
            else if (rbCreateCopy.IsChecked == true)
                DialogConflictState = DialogConflictStates.CreateCopy;
            DialogResult = true;
        }
    }
}
