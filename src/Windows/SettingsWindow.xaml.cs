/*
 * A settings window, owned by the application's main window, where the user picks the UI language,
 * toggles options, opens the authentication/conversion settings dialog and chooses a temporary
 * folder. The language combo box lists supported languages by name and selects by code, with the
 * current code taken from Settings.Default. Settings are saved when a check box changes, after a
 * new folder is chosen, and again when the window closes. A new temp folder makes the owning
 * MainWindow reload its list view.
 */
using JalviLor.Localization;
using JalviLor.Manager;
using JalviLor.Properties;
using JalviLor.Windows.Dialogs;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System;
using System.Windows.Forms;

namespace JalviLor.Windows
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        public SettingsWindow()
        {
            InitializeComponent();
            Owner = System.Windows.Application.Current.MainWindow;

            CommandBindings.Add(new CommandBinding(Microsoft.Windows.Shell.SystemCommands.CloseWindowCommand, (s, e) =>
            {
                Close();
            }));

            cbLanguage.DisplayMemberPath = "Name";
            cbLanguage.SelectedValuePath = "Code";
            //fill ComboBox
            cbLanguage.ItemsSource = LocalizationLocal.GetSupportedLanguages();
            // This matches by language code, because SelectedValuePath is Code.
            cbLanguage.SelectedValue = Settings.Default.Language;

            tbVersion.Text = ClickOnceUpdater.Instance.GetVersion();
        }

        //when closing window,  save all changes in the settings
        protected override void OnClosed(EventArgs e)
        {
            // Saving here also keeps changes that no handler saved while the window was open.
            Settings.Default.Save();
            base.OnClosed(e);
        }

        private void cbLanguage_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            //set the language of application
            Languages selectedLanguage = (Languages)cbLanguage.SelectedItem;
            // SelectedItem is null when no item is selected, and then the culture is left
            // unchanged.
            if (selectedLanguage != null)
                LocalizationLocal.Instance.SetCurrentUICulture(selectedLanguage.Code);
        }


        //save settings
        private void CheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            Settings.Default.Save();
        }

        private void btnACSettings_Click(object sender, RoutedEventArgs e)
        {
            new DialogAuthConversionSettings(this).ShowDialog();
        }

        private void btnTempFolder_Click(object sender, RoutedEventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = Settings.Default.TempFolderPath;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // DirectoryInfo.FullName stores the chosen path in absolute form.
                    Settings.Default.TempFolderPath = new DirectoryInfo(dialog.SelectedPath).FullName;
                    Settings.Default.Save();
                    // The list is only reloaded when the owner is a MainWindow.
                    if (Owner != null)
                    {
                        if (Owner is MainWindow)
                            (Owner as MainWindow).ReloadListView();
                    }
                }
            }
        }
    }

}
