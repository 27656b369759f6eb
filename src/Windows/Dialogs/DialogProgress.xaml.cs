/*
 * Small status window owned by the main window that shows a message and widens for long text. Once
 * loaded, it moves itself to the bottom-right corner of the desktop work area. Its button closes
 * it with DialogResult true.
 */
using System.Windows;
using System.Windows.Input;

namespace JalviLor.Windows.Dialogs
{
    /// <summary>
    /// Interaction logic for DialogProgress.xaml
    /// </summary>
    public partial class DialogProgress : Window
    {
        public DialogProgress() : this("Working...")
        {
        }

        public DialogProgress(string message)
        {
            InitializeComponent();
            // Close window with Ctrl+W, Command+W
            CommandBindings.Add(new CommandBinding(Microsoft.Windows.Shell.SystemCommands.CloseWindowCommand, delegate { Close(); }));

            Title = "";
            Owner = Application.Current.MainWindow;
            lTitle.Text = message;

            // Same width steps as DialogInfo: over 4000, 2000 or 1000 characters give 1000, 800 or
            // 600.
            if (message?.Length > 4000)
                Width = 1000;
            else if (message?.Length > 2000)
                Width = 800;
            else if (message?.Length > 1000)
                Width = 600;

            Loaded += DialogProgress_Loaded;
        }

        /// <summary>
        /// Places the right edge 5 units inside the work area and the bottom edge flush with it,
        /// using the width chosen in the constructor. For example, an 800-wide window in a work
        /// area whose right edge is 1920 gets Left 1920 - 800 - 5 = 1115.
        /// </summary>
        private void DialogProgress_Loaded(object sender, RoutedEventArgs e)
        {
            var desktopWorkingArea = SystemParameters.WorkArea;
            Left = desktopWorkingArea.Right - Width - 5;
            Top = desktopWorkingArea.Bottom - Height;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
