/*
 * Collects the inputs for an authorized document conversion and packages them for the caller. The
 * constructor uses the ConversionType to decide whether the conversion goes from legal to
 * electronic form, and shows or hides the matching controls. On load, and from the settings
 * button, DialogAuthConversionSettings opens to edit the stored credentials and certificate
 * serials. Confirm checks those settings and the input designation, then closes with DialogResult
 * true. The caller then calls GetData, which reads Settings.Default again together with the form's
 * controls.
 */
using CzechPOINTLib.Models;
using JalviLor.Localization;
using JalviLor.Models;
using JalviLor.Properties;
using JalviLor.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JalviLor.Windows.Dialogs
{
    /// <summary>
    /// Interaction logic for DialogAuthConversion.xaml
    /// </summary>
    public partial class DialogAuthConversion : Window
    {
        public ConversionType ConversionType { get; }
        /// <summary>
        /// True only for Legal2ElectronicNamed, Legal2ElectronicUnnamed and LegalCopy2Electronic;
        /// any other ConversionType counts as electronic to legal. The value decides whether the
        /// qualified certificate serial is required and whether gbLE is shown.
        /// </summary>
        private bool IsLEConversiontype { get; } //true = Legal to Electronic   false = Electronic to Legal

        public DialogAuthConversion(ConversionType conversionType, string filename)
        {
            ConversionType = conversionType;
            IsLEConversiontype = ConversionType == ConversionType.Legal2ElectronicNamed || ConversionType == ConversionType.Legal2ElectronicUnnamed || ConversionType == ConversionType.LegalCopy2Electronic;

            InitializeComponent();
            // Close window with Ctrl+W, Command+W
            CommandBindings.Add(new CommandBinding(Microsoft.Windows.Shell.SystemCommands.CloseWindowCommand, delegate { Close(); }));

            // The passed file name prefills the input designation, which btnConfirm_Click requires
            // to be non-empty.
            tbOznaceniVstupu.Text = filename;
            // gbLE and the L2E label are visible only for legal-to-electronic types, and the E2L
            // label covers the opposite case, so exactly one of the two labels is shown.
            gbLE.Visibility = IsLEConversiontype ? Visibility.Visible : Visibility.Collapsed;
            lbConversionTypeE2L.Visibility = !IsLEConversiontype ? Visibility.Visible : Visibility.Collapsed;
            lbConversionTypeL2E.Visibility = IsLEConversiontype ? Visibility.Visible : Visibility.Collapsed;

            //show Settings dialog if something is not set up
            Loaded += DialogAuthConversion_Loaded;
        }

        /// <summary>
        /// Runs once the window is loaded, so the settings dialog can take this window as its
        /// owner. It opens modally when the username, password or commercial serial is blank, or
        /// when a legal-to-electronic conversion lacks the qualified serial. Unlike
        /// btnConfirm_Click, this check also asks for username and password for
        /// LegalCopy2Electronic.
        /// </summary>
        private void DialogAuthConversion_Loaded(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(Settings.Default.ACUsername) ||
            string.IsNullOrEmpty(Settings.Default.ACPassword) ||
            string.IsNullOrEmpty(Settings.Default.ACSerialCommercial) ||
            (IsLEConversiontype && string.IsNullOrEmpty(Settings.Default.ACSerialQualified)))
                new DialogAuthConversionSettings(this).ShowDialog();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Topmost stays on from initialization until the first content render below, so the
            // window opens above other windows and then returns to normal stacking.
            Topmost = true;
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            Topmost = false;
        }

        /// <summary>
        /// Checks run in a fixed order and only the first failure is reported: username, password,
        /// commercial serial, qualified serial (legal-to-electronic only), then input designation.
        /// For LegalCopy2Electronic a blank username or password passes. For example, with a blank
        /// password and a blank designation only ACWrongPassword is shown. Setting DialogResult
        /// true closes the modal dialog; on failure it stays open with tbError visible.
        /// </summary>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            var formIsCorrect = true;
            if (string.IsNullOrEmpty(Settings.Default.ACUsername) && ConversionType != ConversionType.LegalCopy2Electronic)
            {
                formIsCorrect = false;
                tbError.Visibility = Visibility.Visible;
                tbError.Text = LocalizationLocal.GetString("ACWrongUsername"); //ACWrongUsername
            }
            else if (string.IsNullOrEmpty(Settings.Default.ACPassword) && ConversionType != ConversionType.LegalCopy2Electronic)
            {
                formIsCorrect = false;
                tbError.Visibility = Visibility.Visible;
                tbError.Text = LocalizationLocal.GetString("ACWrongPassword"); //ACWrongPassword
            }
            else if (string.IsNullOrEmpty(Settings.Default.ACSerialCommercial))
            {
                formIsCorrect = false;
                tbError.Visibility = Visibility.Visible;
                tbError.Text = LocalizationLocal.GetString("ACWrongCertCommercial"); //ACWrongCertCommercial
            }
            else if (IsLEConversiontype && string.IsNullOrEmpty(Settings.Default.ACSerialQualified))
            {
                formIsCorrect = false;
                tbError.Visibility = Visibility.Visible;
                tbError.Text = LocalizationLocal.GetString("ACWrongCertQualified"); //ACWrongCertQualified
            }
            else if (string.IsNullOrEmpty(tbOznaceniVstupu.Text))
            {
                formIsCorrect = false;
                tbError.Visibility = Visibility.Visible;
                tbError.Text = LocalizationLocal.GetString("ACWrongInputDesignation"); //ACWrongInputDesignation
            }

            if (formIsCorrect)
                DialogResult = true;
        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            new DialogAuthConversionSettings(this).ShowDialog();
        }

        /// <summary>
        /// gets the data entered by the user and transforms them into <see cref="DialogAuthConversionResult"/>
        /// </summary>
        /// <returns></returns>
        public DialogAuthConversionResult GetData()
        {
            // Credentials and serials are read from Settings.Default at call time, so edits saved
            // through the settings dialog after this window opened are included. The password
            // reverses the Base64-of-encrypted-bytes form that DialogAuthConversionSettings
            // writes. The fee and AIS fields are fixed: zero price, not exempt, no exemption
            // reason, and JeAISPrihlaseni false.
            var result = new DialogAuthConversionResult
            {
                Username = Settings.Default.ACUsername,
                Password = CryptoHelper.StringDecrypt(Convert.FromBase64String(Settings.Default.ACPassword)),
                CertSerialKeyCommercial = Settings.Default.ACSerialCommercial,
                CertSerialKeyQualified = Settings.Default.ACSerialQualified,
                JeAISPrihlaseni = false,
                JeVodoznak = cbVodoznak.IsChecked == true,
                JeSuchaPecet = cbSuchaPecet.IsChecked == true,
                JeReliefniTisk = cbReliefniTisk.IsChecked == true,
                JeReliefniRazba = cbReliefniRazba.IsChecked == true,
                JeEmbossing = cbEmbossing.IsChecked == true,
                JeOptickyVarPrvek = cbOptickyVarPrvek.IsChecked == true,
                JinyZajistovaciPrvek = tbJinyZajistovaciPrvek.Text,
                OznaceniVstupu = tbOznaceniVstupu.Text,
                DatumSepsani = dpDatumSepsani.SelectedDate,
                OchrannePrvky = "",
                SpravniPoplatekCena = 0m,
                JeOsvobozenoOdSpravnihoPoplatku = false,
                SpravniPoplatekDuvodOsvobozeni = null
            };
            
            // OchrannePrvky is built from each checked box in a fixed order, with ", " before
            // every item except the first (vodoznak), then the tbJinyZajistovaciPrvek text when it
            // is non-empty.
            if (result.JeVodoznak)
                result.OchrannePrvky += "vodoznak";
            if (result.JeSuchaPecet)
                result.OchrannePrvky += ", suchá pečeť";
            if (result.JeReliefniTisk)
                result.OchrannePrvky += ", reliéfní tisk";
            if (result.JeReliefniRazba)
                result.OchrannePrvky += ", reliéfní ražba";
            if (result.JeEmbossing)
                result.OchrannePrvky += ", embossing";
            if (result.JeOptickyVarPrvek)
                result.OchrannePrvky += ", opticky variabilní prvek";
            if (!string.IsNullOrEmpty(result.JinyZajistovaciPrvek))
                result.OchrannePrvky += $", {result.JinyZajistovaciPrvek}";

            // Strips the leading comma left when vodoznak is unchecked, then trims whitespace. For
            // example, embossing checked plus other text "X" gives ", embossing, X" and then
            // "embossing, X". Nothing checked and no other text gives null rather than an empty
            // string.
            result.OchrannePrvky = string.IsNullOrEmpty(result.OchrannePrvky) ? null : result.OchrannePrvky.TrimStart(',').Trim();

            return result;
        }
    }
}
