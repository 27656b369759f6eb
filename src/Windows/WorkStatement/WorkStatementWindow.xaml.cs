/*
 * Records time worked on a case. When the window loads, it signs in to the given endpoint, to the
 * saved one or to one chosen in a dialog, then loads the reward types and enables the form. A
 * search fills the case list, and choosing a case loads its details and its product's event
 * categories. A stopwatch measures the work, and a one-second dispatcher timer redraws it. The
 * time can be paused, stopped to fill in the billed time, typed in by hand or cleared. Saving
 * sends an entry that ends now and spans the measured time, then resets the time for the next
 * entry.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using JalviLor.DownloadUpload;
using JalviLor.Localization;
using JalviLor.Models.EMap;
using JalviLor.Models.EMap.MethodInputs;
using JalviLor.Models.WorkStatement;
using JalviLor.Models.WorkStatement.Results;
using JalviLor.Properties;
using JalviLor.Utils;
using JalviLor.Windows.Dialogs;

namespace JalviLor.Windows.WorkStatement
{
    /// <summary>
    /// Interaction logic for WorkStatementWindow.xaml
    /// </summary>
    public partial class WorkStatementWindow : Window
    {
        /// <summary>
        /// Taken from the constructor; LoginAsync may replace it with the saved or chosen endpoint.
        /// </summary>
        private string Endpoint { get; set; }

        /// <summary>
        /// Null until LoginAsync gets past choosing an endpoint, which is why logout checks it.
        /// </summary>
        private WorkStatementClient Client { get; set; }

        /// <summary>
        /// The signed-in employee, who made the entry.
        /// </summary>
        private ZamestnanciVw Employee { get; set; }

        /// <summary>
        /// The chosen case; null until one loads.
        /// </summary>
        private Pripady Pripad { get; set; }

        /// <summary>
        /// SetMode sets this together with the button states; btnEditTime_Click reads it to tell
        /// its first click from its second.
        /// </summary>
        private WSMode Mode { get; set; }

        /// <summary>
        /// Its Elapsed is what the window shows, what Stop bills and what Save sends as the real
        /// duration.
        /// </summary>
        private EvStopwatch Stopwatch { get; } = new EvStopwatch();

        /// <summary>
        /// Ticks on the UI thread, so ShowTime can touch controls directly; only Start starts it,
        /// and SetMode stops it in every mode except running.
        /// </summary>
        private DispatcherTimer Timer { get; } = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        /// <summary>
        /// A null endpoint is the one last signed in to, else asked for.
        /// </summary>
        public WorkStatementWindow(string endpoint)
        {
            InitializeComponent();
            // Close window with Ctrl+W, Command+W
            CommandBindings.Add(new CommandBinding(Microsoft.Windows.Shell.SystemCommands.CloseWindowCommand, delegate { Close(); }));

            Endpoint = endpoint;
            Timer.Tick += (s, e) => ShowTime();
            // Stopping the timer on Closed keeps it from ticking into a closed window.
            Closed += (s, e) => Timer.Stop();
            // Sign-in waits for Loaded so that the window exists as owner for the sign-in dialogs.
            Loaded += async (s, e) => await LoginAsync();
            // Sets the stopwatch to zero and puts the buttons into the stopped state before the
            // window shows.
            ClearTime();
        }

        private async Task LoginAsync()
        {
            // The saved endpoint is used only while the settings still say the user is signed in.
            if (string.IsNullOrEmpty(Endpoint) && Settings.Default.WSIsLoggedIn)
            {
                Endpoint = Settings.Default.WSEndpoint;
            }
            if (string.IsNullOrEmpty(Endpoint))
            {
                var dialog = new DialogLoginEidentity { Owner = this };
                // Cancelling the endpoint choice closes the window, since there is nothing to sign
                // in to.
                if (dialog.ShowDialog() != true)
                {
                    Close();
                    return;
                }
                Endpoint = dialog.Endpoint;
            }

            Client = new WorkStatementClient(Endpoint);
            var login = await Client.LoginAsync(this);
            if (!login.IsSuccess)
            {
                // Only log off is left, which forgets the endpoint for the next time.
                ShowError(login.Message);
                return;
            }

            Employee = login.Data;
            tbProfile.Text = $"{LocalizationLocal.GetString("DO_Profile")}: {Employee.EvxUser}";

            var rewardTypes = await Client.GetDruhyOdmenAsync();
            // A failed load shows the error but the form is still enabled; Data?. then leaves the
            // reward list empty.
            if (!rewardTypes.IsSuccess)
            {
                ShowError(rewardTypes.Message);
            }
            cbRewardType.ItemsSource = rewardTypes.Data?.Values;
            // The form is enabled only here, so it stays unusable after a failed sign-in.
            spForm.IsEnabled = true;
        }

        private async Task SearchAsync()
        {
            var result = await Client.FullTextSearchPripadyGetAsync(tbSearch.Text, cbOnlyActiveCases.IsChecked == true);
            if (!result.IsSuccess)
            {
                ShowError(result.Message);
                return;
            }
            HideError();
            cbCases.ItemsSource = result.Data?.Values;
            // The drop-down opens only when the search found something.
            cbCases.IsDropDownOpen = cbCases.HasItems;
        }

        private async void tbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marked handled so the Return key goes no further once it has started the search.
                e.Handled = true;
                await SearchAsync();
            }
        }

        private async void cbOnlyActiveCases_Click(object sender, RoutedEventArgs e)
        {
            // Toggling the filter repeats only a search that has text; an empty box is left alone.
            if (!string.IsNullOrEmpty(tbSearch.Text))
            {
                await SearchAsync();
            }
        }

        /// <summary>
        /// The chosen case brings the event categories of its product and preselects its own
        /// reward type.
        /// </summary>
        private async void cbCases_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Cleared first, so a failed or abandoned load leaves no earlier case to save against
            // and no categories from it.
            Pripad = null;
            cbEventCategory.ItemsSource = null;
            if (!(cbCases.SelectedItem is WorkStatementSearchResult found))
            {
                return;
            }

            var pripad = await Client.GetPripadAsync(found.IdPripad);
            if (!pripad.IsSuccess)
            {
                ShowError($"{LocalizationLocal.GetString("CaseLoadFailed")}: {pripad.Message}");
                return;
            }
            HideError();
            Pripad = pripad.Data;
            // Preselects the case's own reward type; the user may still pick another before
            // saving.
            cbRewardType.SelectedValue = Pripad.AKDruhOdmeny;

            // The categories depend on the case's product, so they load only after the case
            // itself.
            var categories = await Client.VPripadyProduktyUdalostiSeznamGetByProduktSpAsync(Pripad.Produkt);
            if (!categories.IsSuccess)
            {
                ShowError(categories.Message);
                return;
            }
            cbEventCategory.ItemsSource = categories.Data?.Values;
        }

        #region Time
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            Stopwatch.Start();
            Timer.Start();
            SetMode(WSMode.TimeRunning);
        }

        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            Stopwatch.Stop();
            SetMode(WSMode.TimeStopped);
        }

        /// <summary>
        /// Stopping bills the measured time; the billed time can still be changed.
        /// </summary>
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            Stopwatch.Stop();
            SetMode(WSMode.TimeStopped);
            // Example: 90 minutes measured give TotalHours 1.5, which HumanTimeHelper turns into
            // the text of the billed field.
            tbBilledTime.Text = HumanTimeHelper.TransformToText(Stopwatch.Elapsed.TotalHours);
        }

        /// <summary>
        /// The first click lets the measured time be typed, the second takes it, and measuring
        /// goes on from it.
        /// </summary>
        private void btnEditTime_Click(object sender, RoutedEventArgs e)
        {
            // On the first click, measuring stops and the current time is put into the box for
            // editing.
            if (Mode != WSMode.TimeManualInit)
            {
                Stopwatch.Stop();
                SetMode(WSMode.TimeManualInit);
                tbRealTime.Text = HumanTimeHelper.TransformToText(Stopwatch.Elapsed.TotalHours);
                tbRealTime.Focus();
                return;
            }

            // On the second click, invalid text keeps the manual-entry mode so it can be
            // corrected.
            var (isValid, hours) = HumanTimeHelper.TransformFromText(tbRealTime.Text);
            if (!isValid)
            {
                ShowError(LocalizationLocal.GetString("TimeNotValidMsg"));
                return;
            }
            HideError();
            // Reset clears the measured part and the offset becomes the typed time, so measuring
            // later continues from it.
            Stopwatch.Reset();
            Stopwatch.SetOffset(TimeSpan.FromHours(hours));
            SetMode(WSMode.TimeManual);
        }

        private void btnClearTime_Click(object sender, RoutedEventArgs e)
        {
            ClearTime();
        }

        private void ClearTime()
        {
            Stopwatch.Reset();
            Stopwatch.SetOffset(TimeSpan.Zero);
            // The billed time is also reset, so a new entry starts from zero.
            tbBilledTime.Text = HumanTimeHelper.TransformToText(0);
            SetMode(WSMode.TimeStopped);
        }

        private void SetMode(WSMode mode)
        {
            Mode = mode;
            // Start is off while running and while a time is being typed; Pause and Stop work only
            // while running.
            btnStart.IsEnabled = mode != WSMode.TimeRunning && mode != WSMode.TimeManualInit;
            btnPause.IsEnabled = btnStop.IsEnabled = mode == WSMode.TimeRunning;
            tbRealTime.IsReadOnly = mode != WSMode.TimeManualInit;
            if (mode != WSMode.TimeRunning)
            {
                Timer.Stop();
            }
            // While a time is being typed, ShowTime is skipped so it does not overwrite the user's
            // text.
            if (mode != WSMode.TimeManualInit)
            {
                ShowTime();
            }
        }

        private void ShowTime()
        {
            // Example: 1 hour 5 minutes 9 seconds show as 01:05:09.
            tbRealTime.Text = Stopwatch.Elapsed.ToString(@"hh\:mm\:ss");
        }
        #endregion

        private async void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Without a loaded case there is no IdPripad to file the entry under.
            if (Pripad == null)
            {
                ShowError(LocalizationLocal.GetString("CaseNotSelected"));
                return;
            }

            // The billed time is whatever the field holds, whether Stop filled it or the user
            // typed it.
            var (isValid, billedHours) = HumanTimeHelper.TransformFromText(tbBilledTime.Text);
            if (!isValid)
            {
                ShowError(LocalizationLocal.GetString("TimeNotValidMsg"));
                return;
            }

            // The entry ends now and lasts the measured time.
            DateTime end = DateTime.Now;
            // Example: saving at 14:30 after 1.5 hours measured gives DatumOd 13:00 and DatumDo
            // 14:30 on today's date.
            TimeSpan measured = Stopwatch.Elapsed;
            // Disabled while the request runs, so a second click cannot send the same entry twice.
            btnSave.IsEnabled = false;
            // The billed hours go to PocetKusu and the measured hours to PocetKusuSkutecny, each
            // rounded to two decimals, so 1.234 becomes 1.23; with no event category chosen, its
            // id is sent as null.
            var result = await Client.CreateVykazAsync(new AKFinanceNakladyZalozitUpravitSp
            {
                IdPripad = Pripad.IdPripad,
                IdUdalostSeznam = (cbEventCategory.SelectedItem as WorkStatementEventCategoryResult)?.IdUdalostSeznam,
                PredmetUdalosti = tbWhatYouWorkOn.Text,
                Datum = end.Date,
                DatumOd = end - measured,
                DatumDo = end,
                DruhOdmeny = cbRewardType.SelectedValue as string,
                PocetKusu = Math.Round((decimal)billedHours, 2),
                PocetKusuSkutecny = Math.Round((decimal)measured.TotalHours, 2),
                Provedl = Employee.IdZamestnanec
            });
            // Enabled again after both success and failure, so a failed entry can be sent again.
            btnSave.IsEnabled = true;

            if (!result.IsSuccess)
            {
                ShowError($"{LocalizationLocal.GetString("WorksheetCreationFailed")}: {result.Message}");
                return;
            }

            // Ready for the next entry of the same case.
            HideError();
            tbWhatYouWorkOn.Text = "";
            // The case, event category and reward type stay selected for the next entry.
            ClearTime();
        }

        private async void btnLogout_Click(object sender, RoutedEventArgs e)
        {
            if (Client != null)
            {
                // Signs off on the server first, through the window, before closing it.
                await Client.LogOffAsync(this);
            }
            Close();
        }

        private void ShowError(string message)
        {
            tbError.Text = message;
            tbError.Visibility = Visibility.Visible;
        }

        private void HideError()
        {
            // Only hides the message; the next ShowError replaces its text.
            tbError.Visibility = Visibility.Collapsed;
        }
    }
}
