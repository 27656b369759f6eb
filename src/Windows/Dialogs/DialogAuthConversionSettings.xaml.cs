/*
 * Edits and stores the settings the authorized conversion dialog needs: username, password, and
 * the commercial and qualified certificate serial numbers. The constructor loads the current
 * values from Settings.Default and decrypts the stored password. Save encrypts the password,
 * Base64-encodes it, writes all four values and persists them. The certificate buttons fill a
 * serial field from a chosen certificate.
 */
using JalviLor.Localization;
using JalviLor.Properties;
using JalviLor.Utils;
using SignLib.Certificates;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JalviLor.Windows.Dialogs
{
    /// <summary>
    /// Interaction logic for DialogAuthConversionSettings.xaml
    /// </summary>
    public partial class DialogAuthConversionSettings : Window
    {
        public DialogAuthConversionSettings(Window owner)
        {
            InitializeComponent();
            // Close window with Ctrl+W, Command+W
            CommandBindings.Add(new CommandBinding(Microsoft.Windows.Shell.SystemCommands.CloseWindowCommand, delegate { Close(); }));
            // Owner is the caller's window, so this modal dialog stays in front of it.
            Owner = owner;

            // The fields show what is stored, so saving keeps what the user does not change. An
            // empty password setting is skipped because it cannot be decoded.
            tbACUsername.Text = Settings.Default.ACUsername;
            tbACSerialCommercial.Text = Settings.Default.ACSerialCommercial;
            tbACQualified.Text = Settings.Default.ACSerialQualified;
            if (!string.IsNullOrEmpty(Settings.Default.ACPassword))
            {
                var decodedpassword = Convert.FromBase64String(Settings.Default.ACPassword);
                tbACPassword.Password = CryptoHelper.StringDecrypt(decodedpassword);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            Settings.Default.ACUsername = tbACUsername.Text;
            Settings.Default.ACSerialCommercial = tbACSerialCommercial.Text;
            Settings.Default.ACSerialQualified = tbACQualified.Text;
            // All four fields are written even if unchanged, and the password is always
            // re-encrypted. DialogAuthConversion.GetData and this constructor decode this Base64
            // text.
            Settings.Default.ACPassword = Convert.ToBase64String(CryptoHelper.StringEncrypt(tbACPassword.Password));

            Settings.Default.Save();
            DialogResult = true;
        }

        /// <summary>
        /// One handler serves both certificate buttons, told apart by Name. A null result from
        /// LoadCertificate leaves both fields unchanged, and a sender with any other name changes
        /// nothing.
        /// </summary>
        private void btnChooseCert_Click(object sender, RoutedEventArgs e)
        {
            var cert = DigitalCertificate.LoadCertificate(true, "", "", "");
            if (cert == null)
                return;

            if ((sender as Button).Name == "btnCertQualified")
                tbACQualified.Text = cert.SerialNumber;
            else if ((sender as Button).Name == "btnCertCommercial")
                tbACSerialCommercial.Text = cert.SerialNumber;
        }
    }
}
