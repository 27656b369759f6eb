using JalviLor.Localization;
using JalviLor.Properties;
using Serilog;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace JalviLor.Windows.Dialogs
{
    /// <summary>
    /// Interaction logic for DialogLoginEidentity.xaml
    /// </summary>
    public partial class DialogLoginEidentity : Window
    {
        public string Endpoint { get; set; }
        /// <summary>
        /// Holds the last validation or exception message for callers to read.
        /// </summary>
        public string ErrorMessage { get; set; }

        public DialogLoginEidentity()
        {
            InitializeComponent();
            // Close window with Ctrl+W, Command+W
            CommandBindings.Add(new CommandBinding(Microsoft.Windows.Shell.SystemCommands.CloseWindowCommand, delegate { Close(); }));

            // Replace removes the prefix wherever it occurs, and TrimEnd removes every trailing
            // slash, not just one.
            Endpoint = Settings.Default.WSEndpoint.Replace("https://", "").TrimEnd('/');
            tbEndpoint.Text = Endpoint;
            tbEndpoint.ToolTip = Endpoint;

            //height cannot be manually changed
            SizeChanged += DialogLoginEidentity_SizeChanged;
        }

        /// <summary>
        /// Copies each new rendered height back into Height.
        /// </summary>
        private void DialogLoginEidentity_SizeChanged(object sender, SizeChangedEventArgs e) => Height = e.NewSize.Height;

        private void ConfirmEndpoint()
        {
            try
            {
                // The button is disabled and relabelled during the check; finally re-enables it on
                // every path, including the early return on invalid input.
                tbError.Visibility = Visibility.Hidden;
                IsUIEnabled(false);

                // Accepts exactly three dot-separated labels of word characters or hyphens, the
                // last being cz or cloud. Two labels, four labels, or any scheme or path fail.
                var r = new Regex(@"^[\w-]+\.[\w-]+\.(cz|cloud)$");
                if (!r.Match(tbEndpoint.Text).Success) {
                    tbError.Visibility = Visibility.Visible;
                    tbError.Text = ErrorMessage = LocalizationLocal.GetString("InvalidEndpointURL");
                    return;
                }
                Endpoint = tbEndpoint.Text;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "{Type} - Exception. Result={Result}, Endpoint={Endpoint}", "DialogLogin", ex.Message, Endpoint);
                ErrorMessage = $"{LocalizationLocal.GetString("LoginFailed")}: {ex.Message}";
                DialogResult = false;
            }
            finally
            {
                IsUIEnabled(true);
            }
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e) => ConfirmEndpoint();

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Return triggers the same confirmation as the button and is marked handled.
            if (e.Key == Key.Return)
            {
                ConfirmEndpoint();
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        private void IsUIEnabled(bool enabled)
        {
            btnConfirm.IsEnabled = enabled;
            btnConfirm.Content = enabled ? LocalizationLocal.GetString("Login") : LocalizationLocal.GetString("LogingInProcess");
        }
    }
}
