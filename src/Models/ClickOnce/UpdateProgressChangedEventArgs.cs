/*
 * Wraps ClickOnce deployment progress arguments and prepares a localized status line for display.
 */
namespace JalviLor.Models.ClickOnce
{
    using System.Deployment.Application;
    using JalviLor.Localization;
    using System;

    public class UpdateProgressChangedEventArgs : EventArgs
    {
        public UpdateProgressChangedEventArgs(DeploymentProgressChangedEventArgs args)
        {
            ProgressChangedEventArgs = args;
            // The percentage is passed only while application files download. Any other state
            // formats 0, so 40 percent during another state still shows 0.
            StatusString = string.Format(LocalizationLocal.GetString("UpdateProgress"), args.State == DeploymentProgressState.DownloadingApplicationFiles ? args.ProgressPercentage : 0);
        }

        public DeploymentProgressChangedEventArgs ProgressChangedEventArgs { get; }
        public string StatusString { get; }
    }
}
