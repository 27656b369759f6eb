/*
 * Runs a tray-resident popup window that lists documents cached from remote endpoints on disk, one
 * folder per endpoint named "host(port)" and one numeric subfolder per document holding the file
 * and its .ticket. Start-up loads the list from those folders and retries pending uploads, and
 * only then enables a FileSystemWatcher whose write events trigger upload attempts and whose
 * ticket deletions drop items. AppendArgs parses a request argument into a download, an authorized
 * conversion or a work statement, reconciles the server's document info with the cached copy, and
 * hands the item to its action in the background. The shared Items collection feeds the list view,
 * the tray error icon and both cache clears. Dialogs go through the dispatcher and clear
 * CanDeactivate while open, and the updater's events drive the update banner, progress text and
 * restart.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using CzechPOINTLib.Models;
using JalviLor.DownloadUpload;
using JalviLor.Localization;
using JalviLor.Manager;
using JalviLor.Models;
using JalviLor.Models.ClickOnce;
using JalviLor.Properties;
using JalviLor.Utils;
using JalviLor.Windows;
using JalviLor.Windows.Dialogs;
using JalviLor.Windows.WorkStatement;
using Serilog;

namespace JalviLor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Documents shown in lvItems, each identified by its ticket's IdDokument together with its
        /// Endpoint. Downloaded documents carry the server's positive IDs, while conversion copies
        /// get negative ones from GetDocumentConversion. Watcher handlers and the upload passes
        /// read it under lock(Items). The same collection decides the tray error icon, what the
        /// cache clears delete and whether an update may start.
        /// </summary>
        private ObservableCollection<DocumentItem> Items;

        /// <summary>
        /// Tray icon with its Open, Work statement and Exit menu. OnClosed disposes it and sets it
        /// to null.
        /// </summary>
        private System.Windows.Forms.NotifyIcon trayIcon;
        /// <summary>
        /// Number of AppendArgs requests being processed right now. It is raised at the start of
        /// the try and lowered in the finally, and UpdateApp refuses to start while it is above
        /// zero.
        /// </summary>
        private int downloadingItemsCount;

        /// <summary>
        /// Watches the cache root and every subfolder. It is created in the constructor but only
        /// starts raising events at the end of InitWindow.
        /// </summary>
        private FileSystemWatcher Watcher { get; }

        /// <summary>
        /// When true, losing focus hides the window like a popup. Opening a modal dialog
        /// deactivates this window, so it is set false around every dialog to keep the window
        /// visible behind it. It first becomes true once InitWindow has finished.
        /// </summary>
        private bool CanDeactivate { get; set; }

        /// <summary>
        /// Shared updater instance. Its events show the update banner, mirror the download progress
        /// and restart the app when the update completes.
        /// </summary>
        private ClickOnceUpdater ClickOnceUpdater { get; }

        /// <summary>
        /// The open work statement window, or null. Its Closed handler resets this field, which is
        /// how OpenWorkStatement knows to create a new window.
        /// </summary>
        private WorkStatementWindow WorkStatementWindow { get; set; }

        public MainWindow()
        {
            // These are process-wide settings for the framework's HTTP stack: no Expect:
            // 100-continue handshake, and TLS 1.2 as the protocol. They are set here, before this
            // window makes any request.
            System.Net.ServicePointManager.Expect100Continue = false;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            // The culture is set before InitializeComponent so the XAML's localized strings load
            // in the saved language.
            LocalizationLocal.Instance.SetCurrentUICulture(Settings.Default.Language);
            InitializeComponent();

            LocalizationLocal.Instance.LanguageChanged += Current_LanguageChanged;

            Items = new ObservableCollection<DocumentItem>();

            // The root must exist before the watcher is built, because FileSystemWatcher throws
            // when its path is missing.
            Directory.CreateDirectory(FilePathManager.GetJalviLorDirectory());
            Watcher = new FileSystemWatcher(FilePathManager.GetJalviLorDirectory(), "*.*");
            Watcher.Changed += Watcher_Changed;
            Watcher.Deleted += Watcher_Deleted;
            // LastWrite reports content saves, and FileName reports files being created, deleted
            // or renamed. Only the Changed and Deleted events are handled.
            Watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName;
            Watcher.IncludeSubdirectories = true;

            // The tray menu is built from WinForms items whose labels are fixed when created. That
            // is why Current_LanguageChanged builds this same menu again.
            System.Windows.Forms.MenuItem menuItemOpen = new System.Windows.Forms.MenuItem(LocalizationLocal.GetString("DO_Open"), OpenApp);
            System.Windows.Forms.MenuItem menuItemExit = new System.Windows.Forms.MenuItem(LocalizationLocal.GetString("DO_Exit"), CloseApp);
            System.Windows.Forms.MenuItem menuItemWorkStatement = new System.Windows.Forms.MenuItem(LocalizationLocal.GetString("DO_WorkStatement"), OpenWorkStatement);
            trayIcon = new System.Windows.Forms.NotifyIcon();
            trayIcon.Icon = Properties.Resources.Jallevex;
            trayIcon.Text = "JalviLor";
            trayIcon.MouseDoubleClick += OnTrayIconClick;
            trayIcon.ContextMenu = new System.Windows.Forms.ContextMenu(
            new System.Windows.Forms.MenuItem[] { menuItemOpen, menuItemWorkStatement, menuItemExit });

            // The window acts as a popup above the tray and is kept off the taskbar.
            this.ShowInTaskbar = false;
            this.Topmost = false;
            this.WindowState = WindowState.Normal;

            var desktopWorkingArea = SystemParameters.WorkArea;
            // The window is placed in the bottom-right corner of the work area, by its fixed size
            // from the XAML.
            this.Left = desktopWorkingArea.Right - this.Width;
            this.Top = desktopWorkingArea.Bottom - this.Height;

            // Loaded runs InitWindow. Closing and Closed implement hide-instead-of-close and the
            // final cleanup, and Activated and Deactivated refresh relative times and auto-hide
            // the window.
            Loaded += MainWindow_Loaded;
            Closed += OnClosed;
            Closing += OnClosing;
            Activated += MainWindow_Activated;
            Deactivated += MainWindow_Deactivated;

            // The handlers are attached to the singleton instance, so this window hears about
            // update availability, progress and completion wherever the check was started.
            ClickOnceUpdater = ClickOnceUpdater.Instance;
            ClickOnceUpdater.ProgressChanged += ClickOnceUpdater_ProgressChanged;
            ClickOnceUpdater.Completed += ClickOnceUpdater_Completed;
            ClickOnceUpdater.UpdateChanged += ClickOnceUpdater_UpdateChanged;
        }

        /// <summary>
        /// Shows or hides the update banner according to IsUpdateAvailable. The visible branch goes
        /// through Dispatcher.Invoke so the event can come from a non-UI thread. It also shows a
        /// five-second balloon (ShowBalloonTip takes milliseconds) when notifications are enabled.
        /// </summary>
        private void ClickOnceUpdater_UpdateChanged(object sender, EventArgs e)
        {
            if (ClickOnceUpdater.IsUpdateAvailable)
            {
                Serilog.Log.Information("ClickOnceUpdater_UpdateChanged IsUpdateAvailable=true");
                Dispatcher.Invoke(() =>
                {
                    tbUpdateInfo.Visibility = Visibility.Visible;

                    if (Settings.Default.ShowNotifications)
                    {
                        trayIcon.ShowBalloonTip(5000, "JalviLor", LocalizationLocal.GetString("UpdateAvailableNotification") + ":", System.Windows.Forms.ToolTipIcon.Info);
                    }
                });
            }
            else
            {
                Serilog.Log.Information("ClickOnceUpdater_UpdateChanged IsUpdateAvailable=false");
                tbUpdateInfo.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Mirrors the updater's status text in the progress grid while an update started by
        /// UpdateApp downloads.
        /// </summary>
        private void ClickOnceUpdater_ProgressChanged(object sender, UpdateProgressChangedEventArgs e)
        {
            tbUpdateProgress.Text = e.StatusString;
        }

        /// <summary>
        /// Once the update is installed, the app restarts into the new version.
        /// </summary>
        private void ClickOnceUpdater_Completed(object sender, EventArgs e)
        {
            tbUpdateProgress.Text = LocalizationLocal.GetString("UpdateComplete");

            ClickOnceUpdater.RestartApp();
        }

        /// <summary>
        /// Removes a list item when its ticket file is deleted from disk. e.Name is relative to the
        /// cache root, so "srv(8443)\57\doc.ticket" splits into the endpoint folder, the document
        /// ID and the file name.
        /// </summary>
        private void Watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            try
            {
                var pathSplited = e.Name.Split(new char[] { '\\' });

                Log.Information("Watcher deleted: " + e.FullPath + " " + e.Name + " " + pathSplited[0]);

                string endpoint = pathSplited[0];

                // The endpoint folder name is turned back into host:port, so "srv(8443)" becomes
                // "srv:8443". A name not in that form is not a document folder and the event is
                // ignored.
                Match match = Regex.Match(endpoint, @"^(?<host>[^(]+)\({1}(?<port>\d+)\){1}$");
                if (match.Success)
                {
                    string host = match.Groups["host"].Value;
                    string port = match.Groups["port"].Value;

                    endpoint = host + ":" + port;
                }
                else
                {
                    return;
                }

                int id;
                // The second segment must be a numeric document ID. Conversion folders such as
                // "57-AC" fail this parse and are ignored.
                if (Int32.TryParse(pathSplited[1], out id))
                {
                    // Inside a document folder, only a .ticket deletion goes any further. Deleting
                    // any other file there returns here.
                    if (pathSplited.Length == 3 && !pathSplited[2].EndsWith(".ticket"))
                    {
                        return;
                    }

                    DocumentItem di = null;
                    // The item is matched by ID and by its Endpoint containing the "host:port"
                    // text, because the folder name carries only the host and port, not the full
                    // endpoint.
                    lock (Items)
                    {
                        di = Items.Where(x => x.Ticket.IdDokument == id && x.Ticket.Endpoint.Contains(endpoint)).FirstOrDefault();
                    }
                    if (di != null)
                    {
                        // The item is removed only when the deleted path equals this item's
                        // document or ticket path, not just any path in its folder.
                        if (di.Filepath.Equals(e.FullPath) || di.TicketFilepath.Equals(e.FullPath))
                        {
                            Thread.Sleep(200); // pockam, jestli se nema file znovu vytvorit
                            // Removal and the icon refresh run on the UI thread. The watcher
                            // raises its events on a worker thread, and Items is bound to the list
                            // view.
                            Dispatcher.Invoke(new Action(() =>
                            {
                                Items.Remove(di);

                                RefreshTrayIcon();
                            }));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception while handling the event is logged with its path and goes no
                // further than this handler.
                Log.Error("Watcher delete exception: " + e.FullPath);
            }
        }

        /// <summary>
        /// Attempts an upload whenever a file inside a known document folder is written. Paths are
        /// parsed the same way as in Watcher_Deleted. Any path with at least two segments and a
        /// numeric second segment qualifies, whatever the file, and IDs with no list item are
        /// ignored. Being async void, the whole body sits in one try so no exception leaves the
        /// handler.
        /// </summary>
        private async void Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                Log.Debug("Watcher changed: " + e.FullPath + " " + e.Name + " " + e.Name.Split(new char[] { '\\' })[0]);

                string endpoint = e.Name.Split(new char[] { '\\' })[0];

                Match match = Regex.Match(endpoint, @"^(?<host>[^(]+)\({1}(?<port>\d+)\){1}$");
                if (match.Success)
                {
                    string host = match.Groups["host"].Value;
                    string port = match.Groups["port"].Value;

                    endpoint = host + ":" + port;
                }
                else
                {
                    return;
                }

                if (e.Name.Split(new char[] { '\\' }).Count() >= 2)
                {
                    int id;
                    if (Int32.TryParse(e.Name.Split(new char[] { '\\' })[1], out id))
                    {
                        DocumentItem di = null;
                        lock (Items)
                        {
                            di = Items.Where(x => x.Ticket.IdDokument == id && x.Ticket.Endpoint.Contains(endpoint)).FirstOrDefault();
                        }
                        if (di != null)
                        {
                            Thread.Sleep(200); // pockam, jestli se nema file znovu vytvorit
                            // The upload attempt is awaited first, so the re-sort runs only after
                            // it, when the item's state may have changed.
                            await di.TryUploadIfNotUploaded(this);

                            Dispatcher.Invoke(new Action(() =>
                            {
                                // Sorting happens on the UI thread because Items is bound to
                                // lvItems.
                                Items.Sort();
                            }));
                        }
                    }
                }
            }
            catch (Exception)
            {
                Log.Error("Watcher changed exception: " + e.FullPath);
            }
        }

        /// <summary>
        /// InitWindow waits for Loaded because it fills lvItems and shows the window, which both
        /// need the XAML tree to be built.
        /// </summary>
        private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            await InitWindow();
        }

        private void MainWindow_Activated(object sender, EventArgs e)
        {
            // aktualizace popisu we vsech items
            foreach (var item in Items)
            {
                // Relative times such as "5 minutes ago" go stale while the window is hidden.
                // Raising the change makes the bindings read them again each time the window is
                // shown.
                item.Ticket.NotifyPropertyChanged(nameof(item.Ticket.LastModifiedAsRelativeString));
            }
        }

        private void MainWindow_Deactivated(object sender, EventArgs e)
        {
            // Auto-hide happens only while CanDeactivate is set. Because it minimizes the window,
            // a Close that arrives while the window is hidden this way passes OnClosing.
            if (CanDeactivate)
            {
                WindowState = WindowState.Minimized;
                Visibility = Visibility.Hidden;
            }
        }

        #region UI Elements (button and menu)

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            // Builds a synthetic right-button-up on btnSettings and feeds it through the input
            // manager. Right-button-up is the gesture WPF uses to open an element's context menu,
            // so a left click on the button opens the menu attached to it.
            MouseButtonEventArgs eventArg = new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Right)
            {
                RoutedEvent = Mouse.MouseUpEvent,
                Source = btnSettings
            };
            InputManager.Current.ProcessInput(eventArg);
        }

        private void MenuItemOpenDocFolderClick(object sender, RoutedEventArgs e)
        {
            // The cache root is recreated if it was removed, so Explorer always has a folder to
            // open.
            string pathDir = FilePathManager.GetJalviLorDirectory();
            if (!Directory.Exists(pathDir))
            { 
                Directory.CreateDirectory(pathDir);
            }

            Process.Start("explorer.exe", pathDir);
        }

        /// <summary>
        /// Light cache clear. It drops failed conversion copies from the list, then walks every
        /// endpoint folder and deletes document folders that hold nothing worth keeping. Deletion
        /// failures are collected into one report shown at the end. CanDeactivate stays off for the
        /// whole run, covering both the confirmation and the report dialogs.
        /// </summary>
        private void MenuItemClearCacheClick(object sender, RoutedEventArgs e)
        {
            Log.Information("MenuItemClearCacheClick");
            CanDeactivate = false;
            var dialog = new DialogConfirm(
                LocalizationLocal.GetString("DO_Confirmation"),
                LocalizationLocal.GetString("DO_ConfirmClearCache")
            );
            if (dialog.ShowDialog() == true)
            {
                // Conversion copies (negative IDs) that ended in Error are dropped first. ToList
                // takes a snapshot so Items can be changed inside the loop.
                foreach (var item in Items.Where((x) => x.Ticket.IdDokument < 0 && x.Status == DocumentItemStatus.Error).ToList())
                {
                    Items.Remove(item);
                }

                StringBuilder errors = new StringBuilder();
                foreach (var dir in Directory.EnumerateDirectories(FilePathManager.GetJalviLorDirectory()))
                {
                    string dirName = Path.GetFileName(dir);

                    string endpoint = "";
                    // Endpoint folders are named "host(port)". The match rebuilds the "host:port"
                    // text used below to find the list items for each document folder.
                    Match match = Regex.Match(dirName, @"^(?<host>[^(]+)\({1}(?<port>\d+)\){1}$");
                    if (match.Success)
                    {
                        string host = match.Groups["host"].Value;
                        string port = match.Groups["port"].Value;

                        endpoint = host + ":" + port;
                    }
                    else
                    {
                        // A root subfolder whose name is not in "host(port)" form is deleted with
                        // all its contents, and errors are ignored.
                        try
                        {
                            Directory.Delete(dir, true);
                        }
                        catch
                        {
                        }
                        continue;
                    }

                    foreach (var docDir in Directory.EnumerateDirectories(dir))
                    {
                        int id;
                        bool delete = false;
                        // A numeric folder holds a downloaded document. It is deleted when it has
                        // no files, no .ticket, a ticket that fails to load, or a ticket whose
                        // document is missing. A document that still matches its ticket's hash is
                        // deleted only if its list item exists and that item's ticket is Closed.
                        if (Int32.TryParse(Path.GetFileName(docDir), out id))
                        {
                            if (Directory.GetFiles(docDir).Count() == 0)
                            {
                                delete = true;
                            }
                            else
                            {
                                bool ticketExists = false;
                                foreach (var ticketFile in Directory.GetFiles(docDir, "*.ticket", SearchOption.TopDirectoryOnly))
                                {
                                    ticketExists = true;

                                    FileTicket ticket = FileTicket.LoadFileTicket(ticketFile);
                                    if (ticket != null)
                                    {
                                        // The ticket stores only a file name, and the document
                                        // lives in the same folder as the ticket.
                                        string docFilepath = Path.Combine(Path.GetDirectoryName(ticketFile), ticket.Filename);
                                        if (!File.Exists(docFilepath))
                                        {
                                            delete = true;

                                            var docToDelete = Items.Where(x => x.Ticket.IdDokument == id && x.Ticket.Endpoint.Contains(endpoint)).FirstOrDefault();
                                            if (docToDelete != null)
                                            {
                                                Items.Remove(docToDelete);
                                            }
                                        }
                                        else
                                        {
                                            // Equal hashes mean the file has not been edited since
                                            // the ticket last recorded it. A Closed document in
                                            // that state can therefore be dropped without losing
                                            // work.
                                            string fileHash = Hasher.GetMD5Hash(docFilepath);

                                            if (fileHash.Equals(ticket.Hash))
                                            {
                                                var docClosed = Items.Where(x => x.Ticket.IdDokument == id && x.Ticket.Endpoint.Contains(endpoint)).FirstOrDefault();
                                                if (docClosed != null && docClosed.Ticket.Status == FileTicketStatus.Closed)
                                                {
                                                    delete = true;
                                                    Items.Remove(docClosed);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        delete = true;
                                    }
                                }

                                if (!ticketExists)
                                {
                                    delete = true;
                                }
                            }
                        }
                        else
                        {
                            // A conversion copy still in the list keeps its "{id}-AC" folder.
                            delete = !Items.Any(x => x.Ticket.IdDokument < 0 && Path.GetDirectoryName(x.Filepath).Equals(docDir, StringComparison.OrdinalIgnoreCase));
                        }

                        if (delete)
                        {
                            try
                            {
                                // A failure, such as a document still open in another program, is
                                // recorded and the walk goes on to the next folder.
                                new DirectoryInfo(docDir).DeleteReadOnly();
                            }
                            catch (Exception ex)
                            {
                                errors.AppendLine($"{LocalizationLocal.GetString("DO_FailedToDeleteDirectory")}: {docDir}, {ex.Message}");
                            }
                        }
                    }

                    // pokud je adresar endpointu prazdny, tak ho smazu
                    if (!dirName.Equals("Log") && Directory.EnumerateFileSystemEntries(dir).Count() == 0)
                    {
                        // An endpoint folder left empty, other than Log, is removed as well, and a
                        // failure joins the report.
                        try
                        {
                            new DirectoryInfo(dir).DeleteReadOnly();
                        }
                        catch (Exception ex)
                        {
                            errors.AppendLine($"{LocalizationLocal.GetString("DO_FailedToDeleteDirectory")}: {dir}, {ex.Message}");
                        }
                    }
                }

                // The tray icon and error bar are refreshed now that items may have left the list.
                RefreshTrayIcon();

                // One dialog follows: the collected failures if there were any, otherwise a
                // success message.
                if (errors.Length > 0)
                {
                    OpenDialogInfo(LocalizationLocal.GetString("DO_Errors"), errors.ToString());
                }
                else
                {
                    OpenDialogInfo(LocalizationLocal.GetString("DO_ClearCache"), LocalizationLocal.GetString("DO_CacheCleared"));
                }
            }
            CanDeactivate = true;
        }

        /// <summary>
        /// Hard reset. It empties the list and deletes every numeric document folder under every
        /// endpoint folder, whatever state the documents are in. Subfolders with other names, such
        /// as conversion folders, are left in place.
        /// </summary>
        private void MenuItemClearCacheHardClick(object sender, RoutedEventArgs e)
        {
            Log.Information("MenuItemClearCacheHardClick");
            CanDeactivate = false;
            var dialog = new DialogConfirm(
                LocalizationLocal.GetString("DO_Confirmation"),
                LocalizationLocal.GetString("DO_ConfirmHardReset")
            );
            if (dialog.ShowDialog() == true)
            {
                Items.Clear();

                StringBuilder errors = new StringBuilder();
                foreach (var dir in Directory.EnumerateDirectories(FilePathManager.GetJalviLorDirectory()))
                {
                    foreach (var docDir in Directory.EnumerateDirectories(dir))
                    {
                        int id;
                        if (Int32.TryParse(Path.GetFileName(docDir), out id))
                        {
                            // Tickets are deleted one by one before the folder. If the folder
                            // itself cannot be removed because a file is still open, InitListView
                            // lists only folders with a loadable ticket, so the document will not
                            // come back.
                            foreach (var ticketFile in Directory.GetFiles(docDir, "*.ticket", SearchOption.TopDirectoryOnly))
                            {
                                try
                                {
                                    File.Delete(ticketFile);
                                }
                                catch
                                {
                                }
                            }

                            try
                            {
                                // The rest of the folder goes with it, and a failure is added to
                                // the report.
                                new DirectoryInfo(docDir).DeleteReadOnly();
                            }
                            catch (Exception ex)
                            {
                                errors.AppendLine($"{LocalizationLocal.GetString("DO_FailedToDeleteDirectory")}: {docDir}, {ex.Message}");
                            }
                        }
                    }

                    // pokud je adresar endpointu prazdny, tak ho smazu
                    if (!Path.GetFileName(dir).Equals("Log") && Directory.EnumerateFileSystemEntries(dir).Count() == 0)
                    {
                        try
                        {
                            // As in the light clear, an endpoint folder left empty, other than
                            // Log, is removed too.
                            new DirectoryInfo(dir).DeleteReadOnly();
                        }
                        catch (Exception ex)
                        {
                            errors.AppendLine($"{LocalizationLocal.GetString("DO_FailedToDeleteDirectory")}: {dir}, {ex.Message}");
                        }
                    }
                }

                // Refreshing here clears the error icon and bar, since the list is now empty.
                RefreshTrayIcon();

                if (errors.Length > 0)
                {
                    OpenDialogInfo(LocalizationLocal.GetString("DO_Errors"), errors.ToString());
                }
                else
                {
                    OpenDialogInfo(LocalizationLocal.GetString("DO_ClearCache"), LocalizationLocal.GetString("DO_CacheCleared"));
                }
            }
            CanDeactivate = true;
        }

        private void MenuItemSettingsClick(object sender, RoutedEventArgs e)
        {
            // The settings dialog is modal, so CanDeactivate is off while it is open and the main
            // window stays visible behind it.
            CanDeactivate = false;
            var dialog = new SettingsWindow();
            dialog.ShowDialog();
            CanDeactivate = true;
        }

        private void MenuItemWorkStatementClick(object sender, RoutedEventArgs e)
        {
            // Opens the work statement window without an endpoint.
            OpenWorkStatement(null);
        }

        private void MenuItemCheckUpdateClick(object sender, RoutedEventArgs e)
        {
            Log.Information("MenuItemCheckUpdateClick");
            RegisterManager.ResetCurrentSID();
            // The || skips CheckUpdate when an update is already known. When neither check finds
            // an update, the version is reported as current.
            if (ClickOnceUpdater.IsUpdateAvailable || ClickOnceUpdater.CheckUpdate())
            {
                if (OpenDialogConfirm(LocalizationLocal.GetString("UpdateAvailable_Title"), LocalizationLocal.GetString("UpdateAvailable_Text")) == true)
                {
                    UpdateApp();
                }
            }
            else
            {
                OpenDialogInfo(LocalizationLocal.GetString("DO_Version"), LocalizationLocal.GetString("DO_VersionIsActual"));
            }
        }

        private void MenuItemExitClick(object sender, RoutedEventArgs e)
        {
            // Really exits, unlike MenuItemCloseClick, which only hides the window through
            // OnClosing.
            ExitApp();
        }

        private void MenuItemCloseClick(object sender, RoutedEventArgs e)
        {
            // A Close from the normal window state is cancelled in OnClosing and only hides the
            // window.
            Close();
        }

        /// <summary>
        /// Clicking the error bar hides it and retries every item that is in Error. Items is copied
        /// under the lock first, because the awaited uploads may change the collection, and a live
        /// enumeration would throw when that happens.
        /// </summary>
        private async void gError_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            gError.Visibility = Visibility.Collapsed;

            DocumentItem[] copy = new DocumentItem[Items.Count];
            lock (Items)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    copy[i] = Items[i];
                }
            }

            foreach (var item in copy)
            {
                if (item.Status == DocumentItemStatus.Error)
                {
                    // Each failed item's recorded hash error is reset before its upload is tried
                    // again.
                    item.Ticket.HashError = null;
                    await item.TryUploadIfNotUploaded(this);
                }
            }
        }

        private void update_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the update banner starts the update, subject to the checks in UpdateApp.
            UpdateApp();
        }
        #endregion

        /// <summary>
        /// Runs after the UI language changes. It raises change notifications for the two strings
        /// computed in code whose wording depends on the language, then rebuilds the tray menu,
        /// whose labels were fixed when it was created.
        /// </summary>
        private void Current_LanguageChanged()
        {
            // aktualizace popisu we vsech items
            foreach (var item in Items)
            {
                item.Ticket.NotifyPropertyChanged(nameof(item.Ticket.LastModifiedAsRelativeString));
                item.Ticket.NotifyPropertyChanged(nameof(item.Ticket.StatusString));
            }

            // aktualizace context menu tray ikony
            System.Windows.Forms.MenuItem menuItemOpen = new System.Windows.Forms.MenuItem(LocalizationLocal.GetString("DO_Open"), OpenApp);
            System.Windows.Forms.MenuItem menuItemExit = new System.Windows.Forms.MenuItem(LocalizationLocal.GetString("DO_Exit"), CloseApp);
            System.Windows.Forms.MenuItem menuItemWorkStatement = new System.Windows.Forms.MenuItem(LocalizationLocal.GetString("DO_WorkStatement"), OpenWorkStatement);
            trayIcon.ContextMenu = new System.Windows.Forms.ContextMenu(
            new System.Windows.Forms.MenuItem[] { menuItemOpen, menuItemWorkStatement, menuItemExit });
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            // Closing a window that is not minimized only hides it. ExitApp and auto-hide both
            // minimize first, so a Close made in either of those states goes through.
            if (WindowState != WindowState.Minimized)
            {
                e.Cancel = true;

                WindowState = WindowState.Minimized;
                Visibility = Visibility.Hidden;
            }
        }

        private void OnClosed(object sender, EventArgs e)
        {
            // Cleanup once closing has gone through. Hiding the icon before disposing it takes it
            // out of the notification area at once, and disposing the watcher stops its events.
            if (trayIcon != null)
            {
                trayIcon.Visible = false;
                trayIcon.Dispose();
                trayIcon = null;
            }

            Watcher.Dispose();
        }

        #region Tray methods and events
        private void OnTrayIconClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only a left-button double-click opens the window. The right button is left to the
            // tray icon's context menu.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                OpenAppWindow();
            }
        }

        /// <summary>
        /// These tray menu handlers have the WinForms EventHandler signature and forward to the
        /// private helpers.
        /// </summary>
        public void OpenApp(object sender, EventArgs e)
        {
            OpenAppWindow();
        }
        public void OpenWorkStatement(object sender, EventArgs e)
        {
            OpenWorkStatement(null);
        }
        public void CloseApp(object sender, EventArgs e)
        {
            ExitApp();
        }

        private void ExitApp()
        {
            // Minimizing first is what lets Close get past OnClosing, so the window really closes
            // and OnClosed disposes the tray icon and the watcher.
            WindowState = WindowState.Minimized;
            Close();
        }
        private void OpenAppWindow()
        {
            // The window is made visible at once. Restoring, activating and pinning it on top are
            // queued at Background priority, so they run after the dispatcher's layout and render
            // work for the visibility change.
            this.Visibility = Visibility.Visible;
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                WindowState = WindowState.Normal;
                Activate();
                Topmost = true;
            }));
        }

        private void OpenWorkStatement(string endpoint)
        {
            // An already visible work statement window is only brought forward, and the endpoint
            // argument is then unused. Otherwise a new window is created for the given endpoint,
            // which may be null.
            if (this.WorkStatementWindow != null && this.WorkStatementWindow.IsVisible)
            {
                this.WorkStatementWindow.Show();
                this.WorkStatementWindow.Focus();
            }
            else
            {
                this.WorkStatementWindow = new WorkStatementWindow(endpoint);
                // Clearing the field when the window closes lets the next call create a fresh
                // window.
                this.WorkStatementWindow.Closed += (_, __) => this.WorkStatementWindow = null;
                this.WorkStatementWindow.Show();
            }
        }
        #endregion

        /// <summary>
        /// Start-up sequence. The window stays hidden while the list loads, then is shown while
        /// pending uploads run one at a time. Only afterwards is the watcher enabled, so file
        /// events start after that first upload pass. The tray icon then appears and auto-hide
        /// begins, and the update check comes last.
        /// </summary>
        private async Task InitWindow()
        {
            Visibility = Visibility.Hidden;

            InitListView();

            OpenAppWindow();
            await TryUploadDocuments();

            Watcher.EnableRaisingEvents = true;
            trayIcon.Visible = true;
            CanDeactivate = true;

            ClickOnceUpdater.CheckUpdate();
        }

        public void ReloadListView()
        {
            // Reloads everything from disk. The root path is read again, so a changed root applies
            // to both the watcher and the list. The folder is created if missing because setting
            // Watcher.Path to a folder that does not exist throws.
            string pathDir = FilePathManager.GetJalviLorDirectory();
            if (!Directory.Exists(pathDir))
            {
                Directory.CreateDirectory(pathDir);
            }
            Watcher.Path = pathDir;

            Items.Clear();
            InitListView();
        }

        private void InitListView()
        {
            // Builds the list from the cache: every "host(port)" folder, every numeric document
            // folder inside it, and every .ticket file there. An item is added only if its ticket
            // loads and the document named in it exists, and the file's read-only attribute
            // carries over to the item. Non-numeric subfolders such as "{id}-AC" are not listed.
            lvItems.ItemsSource = Items;

            // nacteni existujicich
            foreach (var dir in Directory.EnumerateDirectories(FilePathManager.GetJalviLorDirectory()))
            {
                string dirName = Path.GetFileName(dir);

                // Root subfolders not named "host(port)" are deleted recursively, and errors are
                // ignored.
                if (!Regex.IsMatch(dirName, @"^[^(]+\({1}\d+\){1}$"))
                {
                    try
                    {
                        Directory.Delete(dir, true);
                    }
                    catch
                    {
                    }
                    continue;
                }

                foreach (var docDir in Directory.EnumerateDirectories(dir))
                {
                    int id;
                    if (Int32.TryParse(Path.GetFileName(docDir), out id))
                    {
                        if (Directory.GetFiles(docDir).Count() == 0)
                        {
                            // pokud v adresari souboru nejsou soubory, pokusim se smazat adresar
                            try
                            {
                                // A non-recursive Directory.Delete fails on a folder that still
                                // has subfolders. That failure is ignored and the folder is
                                // skipped.
                                Directory.Delete(docDir);
                            }
                            catch
                            {
                            }
                            continue;
                        }

                        foreach (var ticketFile in Directory.GetFiles(docDir, "*.ticket", SearchOption.TopDirectoryOnly))
                        {
                            FileTicket ticket = FileTicket.LoadFileTicket(ticketFile);
                            if (ticket != null)
                            {
                                // doc musi existovat, jinak pokracuju dal
                                string docFilepath = Path.Combine(Path.GetDirectoryName(ticketFile), ticket.Filename);
                                if (File.Exists(docFilepath))
                                {
                                    FileAttributes attributes = File.GetAttributes(docFilepath);
                                    bool isReadOnly = attributes.HasFlag(FileAttributes.ReadOnly);

                                    DocumentItem item = new DocumentItem(
                                        docFilepath,
                                        isReadOnly,
                                        ticket
                                    );
                                    // Listed items are subscribed to DocumentSaved, which shows
                                    // the backup balloon.
                                    item.DocumentSaved += DocumentSaved;
                                    Items.Add(item);
                                }
                            }
                        }
                    }
                }
            }
            // The list is sorted once, after every folder has been read.
            Items.Sort();
        }

        /// <summary>
        /// Returns the list entry that shows a download in progress. An existing item with the same
        /// ID and exactly equal endpoint is switched to Downloading; otherwise a placeholder with
        /// that status is added and the list re-sorted. AppendArgs sees the Downloading status and
        /// ignores repeated requests for the same document.
        /// </summary>
        private DocumentItem GetDocumentDownloading(string filename, int idDocument, int revision, bool isReadOnly, string endpoint, string token, string sysRowId)
        {
            lock (Items)
            {
                var item = Items.Where(x => x.Ticket.IdDokument == idDocument && x.Ticket.Endpoint.Equals(endpoint)).FirstOrDefault();
                if (item != null)
                {
                    item.Status = DocumentItemStatus.Downloading;
                    return item;
                }

                DocumentItem di = new DocumentItem(filename, idDocument, revision, isReadOnly, endpoint, token, sysRowId, DocumentItemStatus.Downloading);
                Items.Add(di);
                Items.Sort();
                return di;
            }
        }

        /// <summary>
        /// Registers a finished download. The read-only attribute is set on disk first when
        /// requested. Then any entry with the same ID and endpoint, such as the placeholder from
        /// GetDocumentDownloading, is replaced by a new item built from the downloaded file and
        /// subscribed to DocumentSaved.
        /// </summary>
        private DocumentItem GetDocumentDownloaded(string filepath, int idDocument, int revision, bool isReadOnly, string endpoint, string token, string sysRowId)
        {
            if (isReadOnly)
            {
                FileAttributes attributes = File.GetAttributes(filepath);
                File.SetAttributes(filepath, attributes | FileAttributes.ReadOnly);
            }

            lock (Items)
            {
                var item = Items.Where(x => x.Ticket.IdDokument == idDocument && x.Ticket.Endpoint.Equals(endpoint)).FirstOrDefault();
                if (item != null)
                {
                    Items.Remove(item);
                }

                DocumentItem di = new DocumentItem(filepath, idDocument, isReadOnly, revision, endpoint, token, sysRowId);
                di.DocumentSaved += DocumentSaved;
                Items.Add(di);
                Items.Sort();

                // The cache trim runs right after the list has grown, still inside the lock.
                ClearCacheAutomatically();

                return di;
            }
        }

        /// <summary>
        /// Creates the working copy for an authorized conversion. The cache is trimmed first. The
        /// source file is then copied, overwriting any earlier copy, into a "{id}-AC" folder next
        /// to the endpoint's document folders, and its read-only attribute is cleared so the copy
        /// can be edited even when the source is read-only.
        /// </summary>
        private DocumentItem GetDocumentConversion(string filepathSource, int idDocumentSource, bool isReadOnly, string endpoint, string token, string sysRowId)
        {
            ClearCacheAutomatically();

            Uri uriendpoint = new Uri(endpoint);

            string dirConvert = Path.Combine(
                FilePathManager.GetJalviLorDirectory(),
                string.Format("{0}({1})", uriendpoint.Host, uriendpoint.Port),
                string.Format("{0}-AC", idDocumentSource) // AC = AuthorizedConversion
            );
            Directory.CreateDirectory(dirConvert);

            string filePathDest = Path.Combine(dirConvert, Path.GetFileName(filepathSource));
            
            File.Copy(filepathSource, filePathDest, true);
            FileAttributes attributes = File.GetAttributes(filePathDest);
            File.SetAttributes(filePathDest, attributes & ~FileAttributes.ReadOnly);

            lock (Items)
            {
                int idDocument = 0;
                DocumentItem itemFound = null; // ANO, opravdu je to zde rozumne pouzito ... idDocument!=0 || itemFound!=null
                // Finds the highest unused negative ID for this endpoint. Starting from 0, the
                // loop always steps at least once. With -1 and -2 already taken it tries -1, then
                // -2, and stops at -3.
                while (idDocument == 0 || itemFound != null)
                {
                    idDocument--;

                    itemFound = Items.Where(x => x.Ticket.IdDokument == idDocument && x.Ticket.Endpoint.Equals(endpoint)).FirstOrDefault();
                }
                // The copy starts at revision 0 and, besides DocumentSaved, gets the handlers that
                // react when the conversion completes or is cancelled.
                var itemConversion = new DocumentItem(filePathDest, idDocument, isReadOnly, 0, endpoint, token, sysRowId);
                itemConversion.DocumentSaved += DocumentSaved;
                itemConversion.DocumentConversionCompleted += DocumentConversionCompleted;
                itemConversion.DocumentConversionCanceled += DocumentConversionCanceled;
                Items.Add(itemConversion);
                Items.Sort();

                return itemConversion;
            }
        }

        private void DocumentSaved(FileTicket ticket)
        {
            // The balloon is shown through Dispatcher.Invoke so the event can be raised from a
            // non-UI thread. It appears only when notifications are enabled.
            Dispatcher.Invoke(new Action(() =>
            {
                if (Settings.Default.ShowNotifications)
                {
                    trayIcon.ShowBalloonTip(5000, "JalviLor", LocalizationLocal.GetString("DO_BackupSuccess") + ": " + ticket.Filename, System.Windows.Forms.ToolTipIcon.Info);
                }
            }));
        }

        private void DocumentConversionCompleted(FileTicket ticket)
        {
            // The same balloon pattern for a finished conversion. The copy stays in the list
            // afterwards.
            Dispatcher.Invoke(new Action(() =>
            {
                if (Settings.Default.ShowNotifications)
                {
                    trayIcon.ShowBalloonTip(5000, "JalviLor", "Autorizovaná konverze dokončena: " + ticket.Filename, System.Windows.Forms.ToolTipIcon.Info);
                }
            }));
        }

        /// <summary>
        /// A cancelled conversion removes its list item, found by ID and endpoint, and deletes that
        /// item's "{id}-AC" folder; a failure there is only logged. The balloon is shown whether or
        /// not an item was found.
        /// </summary>
        private void DocumentConversionCanceled(FileTicket ticket)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                var itemConv = Items.FirstOrDefault(x => 
                    x.Ticket.IdDokument == ticket.IdDokument && 
                    x.Ticket.Endpoint == ticket.Endpoint
                );

                if (itemConv != null)
                {
                    Items.Remove(itemConv);

                    // smazu tempovy adresar v case konverze
                    try
                    {
                        new DirectoryInfo(Path.GetDirectoryName(itemConv.Filepath)).DeleteReadOnly();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.Message);
                    }
                }

                if (Settings.Default.ShowNotifications)
                {
                    trayIcon.ShowBalloonTip(5000, "JalviLor", "Autorizovaná konverze zrušena: " + ticket.Filename, System.Windows.Forms.ToolTipIcon.Info);
                }
            }));
        }

        /// <summary>
        /// Trims the list when it holds more than 20 items. Only entries past the first 20 in sort
        /// order are candidates. One is removed, with its folder, only when its file exists, its
        /// ticket is Closed and the file's hash still equals the ticket's, so nothing unsaved is
        /// lost. With 23 items, indices 22, 21 and 20 are checked, and walking backwards keeps the
        /// remaining indices valid after RemoveAt.
        /// </summary>
        private void ClearCacheAutomatically()
        {
            int maxCountWithoutClearing = 20;
            if (Items.Count > maxCountWithoutClearing) // pokud uz je neco ve stavu DokumentState.Closed, tak cache smazu
            {
                Log.Debug("ClearCacheAutomatically");
                for (int i = Items.Count - 1; i >= maxCountWithoutClearing; i--)
                {
                    DocumentItem item = Items[i];
                    if (File.Exists(item.Filepath)) // pokud je soubor ulozen
                    {
                        string hash = Hasher.GetMD5Hash(item.Filepath);
                        if (item.Ticket.Status == FileTicketStatus.Closed && hash.Equals(item.Ticket.Hash))
                        {
                            Log.Information("ClearCacheAutomatically - Deleting IdDokument={IdDokument}, FilePath='{Filepath}'", item.Ticket.IdDokument, item.Filepath);
                            Items.RemoveAt(i);
                            try
                            {
                                new DirectoryInfo(Path.GetDirectoryName(item.Filepath)).DeleteReadOnly();
                            }
                            catch(Exception ex)
                            {
                                Log.Error(ex, "ClearCacheAutomatically - Exception IdDokument={IdDokument}, FilePath='{Filepath}'", item.Ticket.IdDokument, item.Filepath);
                            }
                        }
                    }
                }
            }
        }

        public void RefreshTrayIcon()
        {
            // The switch runs on the UI thread through Dispatcher.Invoke, so callers on any thread
            // can use it. Only downloaded documents (positive IDs) in Error turn the error icon
            // and error bar on; conversion copies never do.
            Dispatcher.Invoke(new Action(() =>
            {
                if (Items.Where((x) => x.Ticket.IdDokument > 0 && x.Status == DocumentItemStatus.Error).Any()) // file error only
                {
                    trayIcon.Icon = Properties.Resources.JallevexError;
                    gError.Visibility = Visibility.Visible;
                }
                else
                {
                    trayIcon.Icon = Properties.Resources.Jallevex;
                    gError.Visibility = Visibility.Collapsed;
                }
            }));
        }

        /// <summary>
        /// Start-up pass over all items. A snapshot is taken under the lock, then each item's
        /// upload attempt is awaited in turn, so this pass runs one upload at a time. The cache
        /// trim follows at the end.
        /// </summary>
        private async Task TryUploadDocuments()
        {
            DocumentItem[] copy = new DocumentItem[Items.Count];
            lock (Items)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    copy[i] = Items[i];
                }
            }

            foreach (var item in copy)
            {
                await item.TryUploadIfNotUploaded(this);
            }

            ClearCacheAutomatically();
        }

        private void UpdateApp()
        {
            // Starts an update only when nothing is in progress. A running AppendArgs request, or
            // any item still Uploading, blocks it with an info dialog.
            if (downloadingItemsCount > 0 || (Items.Any(x => x.Status == DocumentItemStatus.Uploading)))
            {
                OpenDialogInfo(LocalizationLocal.GetString("UpdateDenied"), LocalizationLocal.GetString("UpdateDenied_Processing"));
                return;
            }

            Log.Information("{Action}: {Type}", "UpdateApp", "StartUpdate");
            // When StartUpdate reports success, the window is disabled, the banner is swapped for
            // the progress grid and the window is shown. ClickOnceUpdater_Completed later restarts
            // the app.
            if (ClickOnceUpdater.StartUpdate())
            {
                this.IsEnabled = false;
                tbUpdateInfo.Visibility = Visibility.Collapsed;
                gridProgress.Visibility = Visibility.Visible;

                OpenAppWindow();
            }
        }
        /// <summary>
        /// Handles request arguments, where args[1] holds the request. A single argument only logs
        /// a start, and any other count does nothing; everything is ignored while an update runs. A
        /// pending update is offered first and, if accepted, replaces the request. Otherwise the
        /// request either opens a work statement, or fetches the document's info, updates or
        /// downloads the cached copy, optionally makes a conversion copy, and runs the action in
        /// the background.
        /// </summary>
        public async void AppendArgs(string[] args)
        {
            if (args == null || ClickOnceUpdater.IsUpdating)
            {
                return;
            }

            if (args.Length == 1)
            {
                Log.Information("{Type}", "StartApp");
            }
            else if (args.Length == 2)
            {
                Log.Information("{Type}. Arg0={Arg0}, Arg1={Arg1}", "ProcessArgs", args[0], args[1]);

                if (ClickOnceUpdater.IsUpdateAvailable && OpenDialogConfirm(LocalizationLocal.GetString("UpdateAvailable_Title"), LocalizationLocal.GetString("UpdateAvailable_Text")) == true)
                {
                    UpdateApp();
                    return;
                }

                try
                {
                    // The request is counted for its whole run, early returns included, because
                    // the finally always lowers the count again.
                    downloadingItemsCount++;

                    var res = ParseArgs(args);
                    if (res.IsSuccess)
                    {
                        if (res.Data.Action == SynchronizerArgumentAction.OpenWorkStatement)
                        {
                            Log.Information("{Action}: Nový požadavek na otevření výkazu práce. Endpoint={Endpoint}", res.Data.Action, res.Data.Endpoint);

                            OpenWorkStatement(res.Data.Endpoint);
                        }
                        else
                        {
                            // The normalized endpoint is the key used below for exact endpoint
                            // matches against tickets.
                            string normalizedEndpoint = res.Data.Endpoint.ToNormalizedEndpoint();
                            var result = await DocumentDownloader.DocumentInfo(normalizedEndpoint, res.Data.Token);
                            if (!result.IsSuccess)
                            {
                                Log.Warning("{Action}: {Type}. Result={Result} Arg0={Arg0}, Arg1={Arg1}, Endpoint={Endpoint}", res.Data.Action, "OpenDoc", result.Message, args[0], args[1], normalizedEndpoint);
                                CanDeactivate = false;
                                OpenDialogInfo(LocalizationLocal.GetString("DO_Error"), result.Message);
                                CanDeactivate = true;
                                return;
                            }

                            DocumentInfo docInfo = result.Data;
                            Log.Information("{Action}: {Type} - Nový požadavek na stažení dokumentu. Filename={Filename}, SysRowId={SysRowId}, IdDokument={IdDokument}, Rev={Revision}, Endpoint={Endpoint}", res.Data.Action, "OpenDoc", docInfo.FileName + "." + docInfo.Ext, docInfo.SysRowId, docInfo.IdDokument, docInfo.RevizeAktualni, normalizedEndpoint);

                            var item = Items.Where(x => x.Ticket.IdDokument == docInfo.IdDokument && x.Ticket.Endpoint.Equals(normalizedEndpoint)).FirstOrDefault();
                            // A request for a document that is still downloading or converting is
                            // ignored, so repeated clicks do not start a second download.
                            if (item != null && (item.Status == DocumentItemStatus.Downloading || item.Status == DocumentItemStatus.Converting)) // jiz se stahuje nebo konvertuje
                            {
                                Log.Information("{Action}: {Type} - Dokument se již stahuje. Filename={Filename}, SysRowId={SysRowId}, IdDokument={IdDokument}, Rev={Revision}, Endpoint={Endpoint}", res.Data.Action, "OpenDoc", docInfo.FileName + "." + docInfo.Ext, docInfo.SysRowId, docInfo.IdDokument, docInfo.RevizeAktualni, normalizedEndpoint);
                                return;
                            }

                            ResultMessage<string> resultDownload;
                            bool downloadedNew = false;
                            // A cached copy exists on disk, so it is checked for local changes
                            // before anything replaces it.
                            if (item != null && File.Exists(item.Filepath))
                            {
                                // hash check
                                string hash = Hasher.GetMD5Hash(item.Filepath);
                                // A hash that differs from the ticket's means the file was edited
                                // after it was last recorded. Downloading over it would lose those
                                // edits, so the request stops with a revision-conflict message.
                                if (!item.Ticket.Hash.Equals(hash))
                                {
                                    Log.Warning("{Action}: {Type}. Result={Result}, Filename={Filename}, SysRowId={SysRowId}, IdDokument={IdDokument}, Rev={Revision}, Endpoint={Endpoint}", res.Data.Action, "OpenDoc", LocalizationLocal.GetString("DO_RevisionConflict") + ": " + LocalizationLocal.GetString("DO_FailedToDownloadRevision"), docInfo.FileName + "." + docInfo.Ext, docInfo.SysRowId, docInfo.IdDokument, docInfo.RevizeAktualni, normalizedEndpoint);

                                    OpenDialogInfo(LocalizationLocal.GetString("DO_RevisionConflict"), LocalizationLocal.GetString("DO_FailedToDownloadRevision"));
                                    return;
                                }
                                else // dokument existuje
                                {
                                    Log.Information("{Action}: {Type} - Dokument je již stažen. Filename={Filename}, SysRowId={SysRowId}, IdDokument={IdDokument}, Rev={Revision}, Endpoint={Endpoint}", res.Data.Action, "OpenDoc", docInfo.FileName + "." + docInfo.Ext, docInfo.SysRowId, docInfo.IdDokument, docInfo.RevizeAktualni, normalizedEndpoint);

                                    if ((item.Ticket.Revision != docInfo.RevizeAktualni) // cache se prepsala jinou revizi, proto je potreba soubor stahnout
                                        || (!String.IsNullOrEmpty(item.Ticket.SysRowId) && !String.IsNullOrEmpty(docInfo.SysRowId) && item.Ticket.SysRowId != docInfo.SysRowId)) // konflikt revizi
                                    {
                                        // A file still open in another program cannot be replaced.
                                        // The user is told, and neither the file nor the ticket
                                        // changes.
                                        if (FilePathManager.IsFileLocked(item.Filepath))
                                        {
                                            Log.Warning("{Action}: {Type} - Dokument je stále otevřen. Filename={Filename}, SysRowId={SysRowId}, IdDokument={IdDokument}, Rev={Revision}, Endpoint={Endpoint}", res.Data.Action, "OpenDoc", item.Filename, item.Ticket.SysRowId, item.Ticket.IdDokument, item.Ticket.Revision, normalizedEndpoint);

                                            CanDeactivate = false;
                                            OpenDialogInfo(LocalizationLocal.GetString("DO_Error"), item.Filename + System.Environment.NewLine + System.Environment.NewLine + LocalizationLocal.GetString("DocumentStillOpen"));
                                            CanDeactivate = true;
                                            return;
                                        }

                                        try
                                        {
                                            // The read-only attribute is lifted so the download
                                            // can overwrite the file. The flag already takes the
                                            // server's value, and the finally applies the
                                            // attribute again from that flag.
                                            item.Status = DocumentItemStatus.Downloading;
                                            if (item.IsReadOnly)
                                            {
                                                FileAttributes attributes = File.GetAttributes(item.Filepath);
                                                File.SetAttributes(item.Filepath, attributes & ~FileAttributes.ReadOnly);
                                            }
                                            item.IsReadOnly = docInfo.RdOnly;

                                            tbInfo.Text = LocalizationLocal.GetString("DO_DownloadingNewVersion") + "";
                                            tbInfo.Visibility = Visibility.Visible;

                                            // On success, the result's Data is the path of the
                                            // downloaded file.
                                            resultDownload = await DocumentDownloader.DownloadDocument(normalizedEndpoint, docInfo.IdDokument, res.Data.Token);

                                            tbInfo.Text = "";
                                            tbInfo.Visibility = Visibility.Collapsed;

                                            if (resultDownload.IsSuccess)
                                            {
                                                // If the server's file name put the download at a
                                                // different path, the old file is deleted and the
                                                // item is pointed at the new one. The old ticket is
                                                // deleted too when the ticket path followed the
                                                // change; a failure there is only logged.
                                                if (item.Filepath != resultDownload.Data)
                                                {
                                                    File.Delete(item.Filepath);

                                                    string ticketFilepathOld = item.TicketFilepath;
                                                    item.ChangeFilepath(resultDownload.Data);

                                                    try
                                                    {
                                                        if (ticketFilepathOld != item.TicketFilepath)
                                                        {
                                                            File.Delete(ticketFilepathOld);
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Log.Error("Nepodařilo se smazat ticket: " + ex.Message);
                                                    }
                                                }

                                                // The ticket is brought in line with the fresh file
                                                // and saved. It gets the new revision, the hash of
                                                // the downloaded content, this request's token and
                                                // the server's SysRowId.
                                                item.Status = DocumentItemStatus.Default;
                                                item.Ticket.ErrorMessage = null;
                                                item.Ticket.Revision = docInfo.RevizeAktualni;
                                                item.Ticket.Hash = Hasher.GetMD5Hash(item.Filepath);
                                                item.Ticket.Token = res.Data.Token;
                                                item.Ticket.SysRowId = docInfo.SysRowId;
                                                item.Ticket.Save(item.TicketFilepath);
                                            }
                                            else
                                            {
                                                Log.Warning("{Action}: {Type}. Result={Result}, Filename={Filename}, SysRowId={SysRowId}, IdDokument={IdDokument}, Rev={Revision}, Endpoint={Endpoint}", res.Data.Action, "OpenDoc", resultDownload.Message, docInfo.FileName + "." + docInfo.Ext, docInfo.SysRowId, docInfo.IdDokument, docInfo.RevizeAktualni, normalizedEndpoint);

                                                CanDeactivate = false;
                                                OpenDialogInfo(LocalizationLocal.GetString("DO_Error"), resultDownload.Message);
                                                CanDeactivate = true;
                                                return;
                                            }
                                        }
                                        finally
                                        {
                                            // Runs on every way out of the try, including the
                                            // failure return. A lingering Downloading status is
                                            // reset, and the read-only attribute is applied again
                                            // from the item's flag.
                                            if (item.Status == DocumentItemStatus.Downloading)
                                            {
                                                item.Status = DocumentItemStatus.Default;
                                            }

                                            // set is ReadOnly
                                            if (item.IsReadOnly)
                                            {
                                                FileAttributes attributes = File.GetAttributes(item.Filepath);
                                                File.SetAttributes(item.Filepath, attributes | FileAttributes.ReadOnly);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Same revision, so only the read-only flag or the file
                                        // name may need changing. Both touch the file on disk, so
                                        // a locked file stops the request.
                                        if (item.IsReadOnly != docInfo.RdOnly || item.Filename != docInfo.FileName + "." + docInfo.Ext) // RdOnly nebo FileName se zmenily
                                        {
                                            if (FilePathManager.IsFileLocked(item.Filepath))
                                            {
                                                Log.Warning("{Action}: {Type} - Dokument je stále otevřen. Filename={Filename}, SysRowId={SysRowId}, IdDokument={IdDokument}, Rev={Revision}, Endpoint={Endpoint}", res.Data.Action, "OpenDoc", item.Filename, item.Ticket.SysRowId, item.Ticket.IdDokument, item.Ticket.Revision, normalizedEndpoint);

                                                CanDeactivate = false;
                                                OpenDialogInfo(LocalizationLocal.GetString("DO_Error"), item.Filename + System.Environment.NewLine + System.Environment.NewLine + LocalizationLocal.GetString("DocumentStillOpen"));
                                                CanDeactivate = true;
                                                return;
                                            }
                                        }

                                        // The newest token is stored even when nothing else about
                                        // the document changed.
                                        item.Ticket.Token = res.Data.Token;
                                        item.Ticket.Save(item.TicketFilepath);

                                        // The attribute on disk is switched to match the server's
                                        // read-only value.
                                        if (item.IsReadOnly != docInfo.RdOnly) // save rdonly
                                        {
                                            FileAttributes attributes = File.GetAttributes(item.Filepath);
                                            item.IsReadOnly = docInfo.RdOnly;
                                            if (item.IsReadOnly)
                                            {
                                                File.SetAttributes(item.Filepath, attributes | FileAttributes.ReadOnly);
                                            }
                                            else
                                            {
                                                File.SetAttributes(item.Filepath, attributes & ~FileAttributes.ReadOnly);
                                            }
                                        }

                                        if (item.Filename != docInfo.FileName + "." + docInfo.Ext) // save new file name
                                        {
                                            try
                                            {
                                                string ticketFilepathOld = item.TicketFilepath;
                                                string docDirectory = Path.GetDirectoryName(item.Filepath);
                                                string saveTo = Path.Combine(docDirectory, docInfo.FileName + "." + docInfo.Ext);
                                                // The new name must resolve to a file directly
                                                // inside the document's folder. A name whose path
                                                // parts lead elsewhere throws, and the empty catch
                                                // then leaves the file under its old name.
                                                if (!string.Equals(Path.GetDirectoryName(Path.GetFullPath(saveTo)), Path.GetFullPath(docDirectory), StringComparison.OrdinalIgnoreCase))
                                                {
                                                    throw new IOException("Invalid file name: " + docInfo.FileName + "." + docInfo.Ext);
                                                }
                                                // The file is moved, the item pointed at it, and the
                                                // ticket saved at its new path; the old ticket is
                                                // then deleted if its path changed.
                                                File.Move(item.Filepath, saveTo);
                                                item.ChangeFilepath(saveTo);
                                                item.Ticket.Save(item.TicketFilepath);

                                                if (ticketFilepathOld != item.TicketFilepath)
                                                {
                                                    File.Delete(ticketFilepathOld);
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                            else // downloading new copy
                            {
                                // There is no usable cached copy, either because no item exists or
                                // because its file is gone. A read-only placeholder is shown while
                                // the download runs.
                                tbInfo.Text = LocalizationLocal.GetString("DO_DownloadingNew");
                                tbInfo.Visibility = Visibility.Visible;

                                item = GetDocumentDownloading(docInfo.FileName + "." + docInfo.Ext, docInfo.IdDokument, docInfo.RevizeAktualni, true, normalizedEndpoint, res.Data.Token, docInfo.SysRowId);
                                resultDownload = await DocumentDownloader.DownloadDocument(normalizedEndpoint, docInfo.IdDokument, res.Data.Token);

                                if (resultDownload.IsSuccess)
                                {
                                    Log.Information("{Action}: {Type} - Dokument úspěšně stažen. Filename={Filename}, SysRowId={SysRowId}, IdDokument={IdDokument}, Rev={Revision}, Endpoint={Endpoint}", res.Data.Action, "OpenDoc", docInfo.FileName + "." + docInfo.Ext, docInfo.SysRowId, docInfo.IdDokument, docInfo.RevizeAktualni, normalizedEndpoint);

                                    // On success, the placeholder is replaced by the real item,
                                    // built from the downloaded file with the server's read-only
                                    // flag.
                                    item = GetDocumentDownloaded(resultDownload.Data, docInfo.IdDokument, docInfo.RevizeAktualni, docInfo.RdOnly, normalizedEndpoint, res.Data.Token, docInfo.SysRowId);
                                    downloadedNew = true;
                                }
                                else
                                {
                                    Log.Warning("{Action}: {Type}. Result={Result}, Filename={Filename}, SysRowId={SysRowId}, IdDokument={IdDokument}, Rev={Revision}, Endpoint={Endpoint}", res.Data.Action, "OpenDoc", resultDownload.Message, docInfo.FileName + "." + docInfo.Ext, docInfo.SysRowId, docInfo.IdDokument, docInfo.RevizeAktualni, normalizedEndpoint);

                                    // On failure, the placeholder is removed and the error shown.
                                    // The info text is hidden only if no other download is still
                                    // running.
                                    Items.Remove(item);
                                    CanDeactivate = false;
                                    OpenDialogInfo(LocalizationLocal.GetString("DO_Error"), resultDownload.Message);
                                    CanDeactivate = true;

                                    if (!Items.Any(x => x.Status == DocumentItemStatus.Downloading))
                                    {
                                        tbInfo.Text = "";
                                        tbInfo.Visibility = Visibility.Collapsed;
                                    }
                                    return;
                                }
                            }

                            // Every authorized-conversion action works on a copy of the cached
                            // document, not on the document itself.
                            if (res.Data.Action.ToString().StartsWith("AuthorizedConversion"))
                            {
                                // An existing copy whose folder ends in "\{id}-AC" and that is not
                                // in Error means this document is already being converted. A
                                // failed copy does not block a new attempt.
                                if (Items.Any(x => 
                                        x.Ticket.IdDokument < 0 && 
                                        Path.GetDirectoryName(x.Filepath).EndsWith(Path.DirectorySeparatorChar + string.Format("{0}-AC", item.Ticket.IdDokument)) &&
                                        x.Status != DocumentItemStatus.Error
                                    ))
                                {
                                    Log.Information("{Action}: {Type} - Dokument se již konvertuje. Filename={Filename}, SysRowId={SysRowId}, IdDokument={IdDokument}, Rev={Revision}, Endpoint={Endpoint}", res.Data.Action, "OpenDoc", docInfo.FileName + "." + docInfo.Ext, docInfo.SysRowId, docInfo.IdDokument, docInfo.RevizeAktualni, normalizedEndpoint);
                                    return;
                                }

                                // vytvoreni noveho DocumentItem, ktery odpovida kopii souboru
                                item = GetDocumentConversion(item.Filepath, item.Ticket.IdDokument, false, normalizedEndpoint, res.Data.Token, null);
                            }

                            // The action runs on the thread pool and is not awaited. AppendArgs
                            // therefore returns, and the request counter drops, while the action
                            // is still running. The item gets this window for its dialogs, which
                            // marshal to the UI thread themselves.
                            _ = Task.Run(async () => await item.ProcessActionAsync(this, res.Data.Action, res.Data.Metadata));

                            // The info text is hidden only after a new download, and only if no
                            // other download is still shown.
                            if (downloadedNew && !Items.Any(x => x.Status == DocumentItemStatus.Downloading))
                            {
                                tbInfo.Text = "";
                                tbInfo.Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                    else
                    {
                        // A failed parse may carry no Data, hence the null-conditional Action in
                        // the log.
                        Log.Warning("{Action}: {Type}. Result={Result} Arg0={Arg0}, Arg1={Arg1}", res.Data?.Action, "OpenDoc", res.Message, args[0], args[1]);

                        CanDeactivate = false;
                        OpenDialogInfo(LocalizationLocal.GetString("DO_Error"), res.Message);
                        CanDeactivate = true;
                    }
                }
                catch (Exception ex)
                {
                    // Any other exception is logged with the raw arguments, and the user sees no
                    // dialog.
                    Log.Error(ex, "{Type} - Exception. Arg0={Arg0}, Arg1={Arg1}", "ProcessArgs", args[0], args[1]);
                }
                finally
                {
                    downloadingItemsCount--;
                }
            }
        }
        /// <summary>
        /// Parses args[1], which must start with the scheme prefix; the rest is split on ';'. Code
        /// "0" is a download with two or three values. The "1…" codes are the authorized-conversion
        /// variants and need exactly three values, and "2" opens a work statement with one value.
        /// Anything else yields a failure whose message ends with the raw argument, including a
        /// missing prefix or a wrong value count.
        /// </summary>
        private ResultMessage<SynchronizerArguments> ParseArgs(string[] args)
        {
            if (args[1].StartsWith("jallevex:"))
            {
                var param = args[1].Substring("jallevex:".Length).Split(';');
                if (param.Count() > 0)
                {
                    switch (param[0])
                    {
                        case "0":
                            if (param.Count() == 3)
                            {
                                // For example, "0;E;T" after the prefix gives a Download built
                                // from E and T, and "0;E;T;M" passes M as a third value.
                                return new ResultMessage<SynchronizerArguments>(true, new SynchronizerArguments(SynchronizerArgumentAction.Download, param[1], param[2]));
                            }
                            else if (param.Count() == 4)
                            {
                                return new ResultMessage<SynchronizerArguments>(true, new SynchronizerArguments(SynchronizerArgumentAction.Download, param[1], param[2], param[3]));
                            }
                            break;
                        case "1EL": // AuthorizedConversionEL
                            if (param.Count() == 4)
                            {
                                return new ResultMessage<SynchronizerArguments>(true, new SynchronizerArguments(SynchronizerArgumentAction.AuthorizedConversionEL, param[1], param[2], param[3]));
                            }
                            break;
                        case "1LE": // AuthorizedConversionLE
                            if (param.Count() == 4)
                            {
                                return new ResultMessage<SynchronizerArguments>(true, new SynchronizerArguments(SynchronizerArgumentAction.AuthorizedConversionLE, param[1], param[2], param[3]));
                            }
                            break;
                        case "1ELzMU": // AuthorizedConversionELzMU
                            if (param.Count() == 4)
                            {
                                return new ResultMessage<SynchronizerArguments>(true, new SynchronizerArguments(SynchronizerArgumentAction.AuthorizedConversionELzMU, param[1], param[2], param[3]));
                            }
                            break;
                        case "1LEzMU": // AuthorizedConversionLEzMU
                            if (param.Count() == 4)
                            {
                                return new ResultMessage<SynchronizerArguments>(true, new SynchronizerArguments(SynchronizerArgumentAction.AuthorizedConversionLEzMU, param[1], param[2], param[3]));
                            }
                            break;
                        case "1LEzMUWS": // AuthorizedConversionLEzMUWS
                            if (param.Count() == 4)
                            {
                                return new ResultMessage<SynchronizerArguments>(true, new SynchronizerArguments(SynchronizerArgumentAction.AuthorizedConversionLEzMUWS, param[1], param[2], param[3]));
                            }
                            break;
                        case "2": // openworkstatement
                            if (param.Count() == 2)
                            {
                                return new ResultMessage<SynchronizerArguments>(true, new SynchronizerArguments(SynchronizerArgumentAction.OpenWorkStatement, param[1]));
                            }
                            break;
                        default:
                            // Backwards Compatibility
                            if (param.Count() == 2)
                            {
                                // An unknown first part with exactly two parts is the older form
                                // with no action code, so "E;T" after the prefix becomes a
                                // Download from E and T.
                                return new ResultMessage<SynchronizerArguments>(true, new SynchronizerArguments(SynchronizerArgumentAction.Download, param[0], param[1]));
                            }
                            break;
                    }
                }
            }
            return new ResultMessage<SynchronizerArguments>(false, LocalizationLocal.GetString("DO_InvalidArguments") + ": " + args[1]);
        }

        #region Dialogs
        /// <summary>
        /// Every dialog helper here builds and shows its dialog inside Dispatcher.Invoke, which
        /// blocks the caller until the dialog closes, so a caller on another thread waits for the
        /// answer. CanDeactivate is off while the dialog is open so the main window does not hide
        /// behind it.
        /// </summary>
        public bool OpenDialogConfirm(string title, string message)
        {
            bool? result = false;
            Dispatcher.Invoke(new Action(() =>
            {
                CanDeactivate = false;
                var dialog = new DialogConfirm(
                    title,
                    message
                );
                result = dialog.ShowDialog();
                CanDeactivate = true;
            }));
            return result.Value;
        }

        /// <summary>
        /// Returns the choice the conflict dialog records. Cancel is only the starting value of the
        /// local until the dialog's state is read.
        /// </summary>
        public DialogConflictStates OpenDialogConflict(string title, string message)
        {
            DialogConflictStates state = DialogConflictStates.Cancel;
            Dispatcher.Invoke(new Action(() =>
            {
                CanDeactivate = false;
                var dialog = new DialogConflict(
                    title,
                    message
                );
                dialog.ShowDialog();
                state = dialog.DialogConflictState;
                CanDeactivate = true;
            }));
            return state;
        }

        /// <summary>
        /// Returns the token from a successful login. A document-not-found error comes back as the
        /// STATUS_DOCUMENT_NOTFOUND value itself, so the caller can tell it apart from a cancel,
        /// which returns null. Any other error is shown in an info dialog and also returns null.
        /// </summary>
        public string OpenDialogLogin(string filename, string endpoint, int idDokument)
        {
            string token = null;
            Dispatcher.Invoke(new Action(() =>
            {
                CanDeactivate = false;
                var dialog = new DialogLogin(
                    filename,
                    endpoint,
                    idDokument
                );
                if (dialog.ShowDialog() == true)
                {
                    token = dialog.Token;
                }
                else if (!string.IsNullOrEmpty(dialog.ErrorMessage))
                {
                    if (dialog.ErrorMessage == DialogLogin.STATUS_DOCUMENT_NOTFOUND)
                    {
                        token = DialogLogin.STATUS_DOCUMENT_NOTFOUND;
                    }
                    else
                    {
                        new DialogInfo("LOGIN ERROR", dialog.ErrorMessage).ShowDialog();
                    }
                }
                CanDeactivate = true;
            }));
            return token;
        }

        public void OpenDialogInfo(string title, string message)
        {
            // The info dialog is modal, so the caller continues only after the user closes it.
            Dispatcher.Invoke(new Action(() =>
            {
                CanDeactivate = false;
                var dialog = new DialogInfo(
                    title,
                    message
                );
                dialog.ShowDialog();
                CanDeactivate = true;
            }));
        }

        public void OpenSettingsWindow()
        {
            // The same settings dialog as MenuItemSettingsClick, but marshalled so it can be
            // opened from any thread.
            Dispatcher.Invoke(new Action(() =>
            {
                CanDeactivate = false;
                var dialog = new SettingsWindow();
                dialog.ShowDialog();
                CanDeactivate = true;
            }));
        }

        /// <summary>
        /// Shows a non-modal progress dialog, created on the UI thread and returned to the caller,
        /// who later closes it through CloseDialog. CanDeactivate is not changed here.
        /// </summary>
        public DialogProgress OpenDialogProgress(string message)
        {
            return Dispatcher.Invoke(new Func<DialogProgress>(() =>
            {
                var dialog = new DialogProgress(
                    message
                );
                dialog.Show();
                return dialog;
            }));
        }

        public void CloseDialog(Window w)
        {
            // Closing runs on the UI thread, so a window created by OpenDialogProgress can be
            // closed from any thread.
            Dispatcher.Invoke(new Action(() =>
            {
                w.Close();
            }));
        }

        /// <summary>
        /// Returns the conversion dialog's data when the user confirms it, and null otherwise.
        /// </summary>
        public DialogAuthConversionResult OpenDialogAuthConversion(ConversionType conversionType, string fileName)
        {
            DialogAuthConversionResult result = null;
            Dispatcher.Invoke(new Action(() =>
            {
                CanDeactivate = false;
                var dialog = new DialogAuthConversion(conversionType, fileName);
                if (dialog.ShowDialog() == true)
                {
                    result = dialog.GetData();
                }
                CanDeactivate = true;
            }));
            return result;
        }
        #endregion
    }
}
