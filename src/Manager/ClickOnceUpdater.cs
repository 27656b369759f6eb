/*
 * Keeps one shared ClickOnceUpdater that, only for a network-deployed application, wires the
 * current deployment's progress and completion events and checks for a newer version every six
 * hours on a DispatcherTimer. CheckUpdate and StartUpdate both ask the deployment whether a newer
 * version exists. StartUpdate then downloads it asynchronously, and the UpdateCompleted handler
 * clears IsUpdating and, on success, IsUpdateAvailable before raising Completed. Outside a network
 * deployment no events are wired, no timer is created, and the version and location methods return
 * fixed strings.
 */
namespace JalviLor.Manager
{
    using System.Deployment.Application;
    using JalviLor.Models.ClickOnce;
    using Serilog;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    ///     Singleton class for checking and updating ClickOnce deployment.
    /// </summary>
    public sealed class ClickOnceUpdater
    {
        /// <summary>
        /// Filled lazily by Instance; the constructor is private, so this field is the only place
        /// the shared object is kept.
        /// </summary>
        private static volatile ClickOnceUpdater instance;

        /// <summary>
        ///     Construct a new instance with required objects.
        /// </summary>
        private ClickOnceUpdater()
        {
            // No need to updating non-ClickOnce deployment
            if (!ApplicationDeployment.IsNetworkDeployed)
            {
                // Leaving here keeps ApplicationDeployment and DispatcherTimer null, which is why
                // every public method tests IsNetworkDeployed before touching the deployment.
                return;
            }

            ApplicationDeployment = ApplicationDeployment.CurrentDeployment;
            ApplicationDeployment.UpdateProgressChanged += (s, e) =>
            {
                // Wraps the raw deployment arguments so subscribers also get a localized status
                // string.
                ProgressChanged?.Invoke(this, new UpdateProgressChangedEventArgs(e));
            };
            ApplicationDeployment.UpdateCompleted += (s, e) =>
            {
                // Cleared before the error and cancel checks, so a failed or cancelled update
                // still lets StartUpdate run again.
                IsUpdating = false;

                if (e.Error != null)
                {
                    Log.Error(e.Error, e.Error.Message);
                    return;
                }

                if (e.Cancelled)
                {
                    // no cancelled should happen
                    Log.Error("Update cancelled");
                    return;
                }

                // Only a successful update gets here, so availability is reset and Completed is
                // raised with null event args, which handlers must tolerate.
                IsUpdateAvailable = false;
                Completed?.Invoke(this, null);
            };

            // The timer ticks on the dispatcher of the thread that first reads Instance.
            DispatcherTimer = new DispatcherTimer();

            DispatcherTimer.Tick += dispatcherTimer_Tick;

            // TimeSpan(days, hours, minutes, seconds) with 0, 6, 0, 0 gives a tick every six
            // hours; the first check comes one interval after start, not at once.
            DispatcherTimer.Interval = new TimeSpan(0, 6, 0, 0);

            DispatcherTimer.Start();
        }

        public event EventHandler<UpdateProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<EventArgs> Completed;
        /// <summary>
        /// Raised by CheckUpdate only when IsUpdateAvailable flips, with null event args.
        /// </summary>
        public event EventHandler<EventArgs> UpdateChanged;

        /// <summary>
        ///     Gets the singleton instance of <see cref="ClickOnceUpdater" />.
        /// </summary>
        public static ClickOnceUpdater Instance => instance ?? (instance = new ClickOnceUpdater());

        /// <summary>
        ///     Determine if there is an update available.
        /// </summary>
        public bool IsUpdateAvailable { get; private set; }

        /// <summary>
        ///     Determine if currently updating the application.
        /// </summary>
        public bool IsUpdating { get; private set; }

        private DispatcherTimer DispatcherTimer { get; }

        private ApplicationDeployment ApplicationDeployment { get; }

        public string GetVersion()
        {
            if (ApplicationDeployment.IsNetworkDeployed)
            {
                // The null-conditional calls yield null instead of throwing if no version is
                // reported.
                return ApplicationDeployment.CurrentDeployment?.CurrentVersion?.ToString();
            }
            else
            {
                // Outside ClickOnce a fixed version text is returned, with a marker when the App
                // flag reports an MSI install.
                if (App.isMSIInstallation)
                    return "24.3.7.1. msi";
                else
                    return "24.3.7.1.";
            }
        }

        public string GetUpdateLocation()
        {
            if (ApplicationDeployment.IsNetworkDeployed)
            {
                return ApplicationDeployment.CurrentDeployment?.UpdateLocation?.ToString();
            }
            else
            {
                if (App.isMSIInstallation)
                    return "msi";
                else
                    return "admin";
            }
        }

        /// <summary>
        /// Returns whether availability changed, not whether an update exists. Example:
        /// IsUpdateAvailable is false and a newer version is now offered, so the call returns true
        /// and raises UpdateChanged; the next call with the same answer returns false and raises
        /// nothing.
        /// </summary>
        public bool CheckUpdate()
        {
            if (!ApplicationDeployment.IsNetworkDeployed)
            {
                return false;
            }

            try
            {
                // Passing false asks the deployment not to persist the result of this check.
                var isUpdateAvailable = ApplicationDeployment.CheckForUpdate(false);

                if (IsUpdateAvailable != isUpdateAvailable)
                {
                    Log.Information("CheckUpdate updatechanged");
                    IsUpdateAvailable = isUpdateAvailable;
                    UpdateChanged?.Invoke(this, null);
                    return true;
                }
            }
            catch (DeploymentDownloadException ex)
            {
                // A download failure is only a warning; the other catches log errors, and all of
                // them fall through to return false.
                Log.Warning(ex, ex.Message);
            }
            catch (InvalidDeploymentException ex)
            {
                Log.Error(ex, ex.Message);
            }
            catch (InvalidOperationException ex)
            {
                Log.Error(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Returns true when an asynchronous update is running after the call, including one
        /// started earlier; returns false when not deployed, when no update is found, or when the
        /// check throws.
        /// </summary>
        public bool StartUpdate()
        {
            if (!ApplicationDeployment.IsNetworkDeployed)
            {
                return false;
            }

            if (IsUpdating == false)
            {
                // Set before the check so a second call during the check or download starts
                // nothing new; UpdateCompleted or the catches below clear it.
                IsUpdating = true;
                try
                {
                    if (ApplicationDeployment.CheckForUpdate(false))
                    {
                        ApplicationDeployment.UpdateAsync();
                    }
                    else
                    {
                        // With no newer version nothing starts, and IsUpdateAvailable is left
                        // unchanged.
                        IsUpdating = false;
                    }
                }
                catch (DeploymentDownloadException ex)
                {
                    Log.Error(ex, ex.Message);
                    IsUpdating = false;
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    IsUpdating = false;
                }
            }

            return IsUpdating;
        }

        /// <summary>
        /// Launches the appref-ms shortcut next to the executing assembly, then shuts the current
        /// WPF application down.
        /// </summary>
        public void RestartApp()
        {
            Process.Start(FilePathManager.GetApprefMS());
            Application.Current.Shutdown();
        }

        /// <summary>
        /// The result of CheckUpdate is discarded because subscribers learn of changes through
        /// UpdateChanged.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            Log.Information("dispatcherTimer_Tick - Check for update");
            CheckUpdate();
        }
    }
}
