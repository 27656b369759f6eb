using System;
using System.Reflection;
using System.Windows;
using JalviLor.Manager;

namespace JalviLor
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// True when the exe runs from under Program Files, where the MSI installs it.
        /// </summary>
        public static bool isMSIInstallation;

        protected override void OnStartup(StartupEventArgs e)
        {
            string exePath = Assembly.GetExecutingAssembly().Location;
            isMSIInstallation = exePath.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), StringComparison.OrdinalIgnoreCase)
                || exePath.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), StringComparison.OrdinalIgnoreCase);

            SerilogManager.Init();

            // A later instance has handed its link to the first one and ends here.
            if (!ApplicationSetup.InitializeAsFirstInstance("JalviLor-" + RegisterManager.GetCurrentUserSID(), OnInstanceCallback))
            {
                Shutdown();
                return;
            }

            if (RegisterManager.CheckRegister() != RegisterManager.RegisterStatus.Ok)
            {
                RegisterManager.UpdateRegister();
            }

            base.OnStartup(e);

            var mainWindow = new JalviLor.MainWindow();
            MainWindow = mainWindow;
            // The link waits for the cached list, which the window's own Loaded handler fills.
            string[] args = Environment.GetCommandLineArgs();
            mainWindow.Loaded += (_, __) => mainWindow.AppendArgs(args);
            mainWindow.Show();
        }

        /// <summary>
        /// Runs on a pool thread when a later instance wakes this one.
        /// </summary>
        private void OnInstanceCallback(object sender, InstanceCallbackEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => ((JalviLor.MainWindow)MainWindow).AppendArgs(e.CommandLineArgs)));
        }
    }
}
