/*
 * Holds one cached document's sync state, which Json.NET writes through Save and reads back
 * through LoadFileTicket. The computed display strings are marked JsonIgnore, so only the plain
 * properties reach the file. The Status and ErrorMessage setters raise a change for StatusString,
 * so that a bound list row redraws its status text. Save stamps LastModified and raises a change
 * for the relative-time text.
 */
using System;
using System.ComponentModel;
using System.IO;
using JalviLor.Localization;
using Newtonsoft.Json;
using Serilog;

namespace JalviLor.Models
{
    /// <summary>
    /// State of one cached document, saved as JSON in "&lt;file&gt;.ticket" beside the document.
    /// </summary>
    public class FileTicket : INotifyPropertyChanged
    {
        /// <summary>
        /// Kept as a backing field so the setter can announce StatusString; no change is raised
        /// under the name Status itself.
        /// </summary>
        private FileTicketStatus status;
        /// <summary>
        /// Backing field for the same reason: the error text overrides the shown status.
        /// </summary>
        private string errorMessage;

        public event PropertyChangedEventHandler PropertyChanged;

        public int IdDokument { get; set; }

        public string Endpoint { get; set; }

        public string Filename { get; set; }

        /// <summary>
        /// The server revision that the local content is based on; DocumentItem sends it as the
        /// expected revision when uploading.
        /// </summary>
        public int Revision { get; set; }

        /// <summary>
        /// MD5 of the content the server holds as Revision.
        /// </summary>
        public string Hash { get; set; }

        /// <summary>
        /// MD5 of the content whose upload failed last; that content is not sent again by itself.
        /// </summary>
        public string HashError { get; set; }

        /// <summary>
        /// Sent with each request to Endpoint; it is replaced and saved after a new sign-in.
        /// </summary>
        public string Token { get; set; }

        public string SysRowId { get; set; }

        public FileTicketStatus Status
        {
            get => status;
            set
            {
                status = value;
                NotifyPropertyChanged(nameof(StatusString));
            }
        }

        public string ErrorMessage
        {
            get => errorMessage;
            set
            {
                errorMessage = value;
                NotifyPropertyChanged(nameof(StatusString));
            }
        }

        /// <summary>
        /// Set by every Save; the list shows the newest first.
        /// </summary>
        public DateTime LastModified { get; set; } = DateTime.Now;

        /// <summary>
        /// Computed from the clock on each read, so it is not saved and only refreshes when a
        /// change is raised for it.
        /// </summary>
        [JsonIgnore]
        public string LastModifiedAsRelativeString
        {
            get
            {
                TimeSpan ago = DateTime.Now - LastModified;
                // Under two seconds, including any negative span from a LastModified in the
                // future, reads as one second ago.
                if (ago.TotalSeconds < 2)
                    return LocalizationLocal.GetString("DO_TimeAgo_OneSecondAgo");
                if (ago.TotalMinutes < 1)
                    return string.Format(LocalizationLocal.GetString("DO_TimeAgo_SecondsAgo"), (int)ago.TotalSeconds);
                if (ago.TotalMinutes < 2)
                    return LocalizationLocal.GetString("DO_TimeAgo_OneMinuteAgo");
                if (ago.TotalHours < 1)
                    return string.Format(LocalizationLocal.GetString("DO_TimeAgo_MinutesAgo"), (int)ago.TotalMinutes);
                if (ago.TotalHours < 2)
                    return LocalizationLocal.GetString("DO_TimeAgo_OneHourAgo");
                if (ago.TotalDays < 1)
                    return string.Format(LocalizationLocal.GetString("DO_TimeAgo_HoursAgo"), (int)ago.TotalHours);
                if (ago.TotalDays < 2)
                    return LocalizationLocal.GetString("DO_TimeAgo_OneDayAgo");
                // Example: 45 hours give TotalDays 1.875, which reads as one day ago; 3.5 days
                // read as 3 days ago.
                if (ago.TotalDays < 30)
                    return string.Format(LocalizationLocal.GetString("DO_TimeAgo_DaysAgo"), (int)ago.TotalDays);
                if (ago.TotalDays < 60)
                    return LocalizationLocal.GetString("DO_TimeAgo_OneMonthAgo");
                // The cast applies before the division, so whole days are divided by 30 as
                // integers: 100 days give 3 months.
                if (ago.TotalDays < 365)
                    return string.Format(LocalizationLocal.GetString("DO_TimeAgo_MonthsAgo"), (int)ago.TotalDays / 30);
                if (ago.TotalDays < 730)
                    return LocalizationLocal.GetString("DO_TimeAgo_OneYearAgo");
                // Years count as 365 days with integer division: 800 days give 2 years.
                return string.Format(LocalizationLocal.GetString("DO_TimeAgo_YearsAgo"), (int)ago.TotalDays / 365);
            }
        }

        /// <summary>
        /// The error while there is one, else the localized state.
        /// </summary>
        [JsonIgnore]
        public string StatusString
        {
            get
            {
                // Any error text masks the status, so ErrorMessage must be cleared before the
                // status shows again.
                if (!string.IsNullOrEmpty(ErrorMessage))
                    return ErrorMessage;

                switch (Status)
                {
                    case FileTicketStatus.Closed:
                        return LocalizationLocal.GetString("DO_StatusClosed");
                    case FileTicketStatus.Downloading:
                        return LocalizationLocal.GetString("DO_StatusDownloading");
                    case FileTicketStatus.Converting:
                        return LocalizationLocal.GetString("DO_AuthorizedConversionRunning");
                    // Default, and any status not listed above, show the default text.
                    default:
                        return LocalizationLocal.GetString("DO_StatusDefault");
                }
            }
        }

        /// <summary>
        /// Public so that DocumentItem can announce StatusString when its own item status changes.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Save(string path)
        {
            // Stamped before serializing, so the saved JSON carries the new time.
            LastModified = DateTime.Now;
            // Overwrites the whole file; any exception from the write reaches the caller.
            File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
            NotifyPropertyChanged(nameof(LastModifiedAsRelativeString));
        }

        /// <summary>
        /// Null when the file cannot be read or holds no ticket.
        /// </summary>
        public static FileTicket LoadFileTicket(string path)
        {
            try
            {
                // Any read or parse exception is logged as a warning and turned into null, so
                // callers must check for null instead of catching.
                return JsonConvert.DeserializeObject<FileTicket>(File.ReadAllText(path));
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "LoadFileTicket failed. Path={Path}", path);
                return null;
            }
        }
    }
}
