using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using CzechPOINTLib;
using CzechPOINTLib.Models;
using JalviLor.DownloadUpload;
using JalviLor.Localization;
using JalviLor.Utils;
using JalviLor.Windows.Dialogs;
using Serilog;

namespace JalviLor.Models
{
    /// <summary>
    /// One document of the list: the cached file and its ticket.
    /// </summary>
    public class DocumentItem
    {
        private DocumentItemStatus status;

        public event Action<FileTicket> DocumentSaved;
        public event Action<FileTicket> DocumentConversionCompleted;
        public event Action<FileTicket> DocumentConversionCanceled;

        /// <summary>
        /// A document found in the cache with its ticket; a ticket that kept an error shows it.
        /// </summary>
        public DocumentItem(string filepath, bool isReadOnly, FileTicket ticket)
        {
            Filepath = filepath;
            IsReadOnly = isReadOnly;
            Ticket = ticket;
            status = string.IsNullOrEmpty(ticket.ErrorMessage) ? DocumentItemStatus.Default : DocumentItemStatus.Error;
        }

        /// <summary>
        /// Placeholder shown while the document downloads; it has no file yet.
        /// </summary>
        public DocumentItem(string filename, int idDocument, int revision, bool isReadOnly, string endpoint, string token, string sysRowId, DocumentItemStatus status)
        {
            IsReadOnly = isReadOnly;
            Ticket = new FileTicket
            {
                IdDokument = idDocument,
                Endpoint = endpoint,
                Filename = filename,
                Revision = revision,
                Token = token,
                SysRowId = sysRowId,
                Status = status == DocumentItemStatus.Downloading ? FileTicketStatus.Downloading : FileTicketStatus.Default
            };
            this.status = status;
        }

        /// <summary>
        /// A downloaded document: its new ticket takes the file's hash and is saved beside it.
        /// </summary>
        public DocumentItem(string filepath, int idDocument, bool isReadOnly, int revision, string endpoint, string token, string sysRowId)
        {
            Filepath = filepath;
            IsReadOnly = isReadOnly;
            Ticket = new FileTicket
            {
                IdDokument = idDocument,
                Endpoint = endpoint,
                Filename = Path.GetFileName(filepath),
                Revision = revision,
                Token = token,
                SysRowId = sysRowId,
                Hash = Hasher.GetMD5Hash(filepath)
            };
            status = DocumentItemStatus.Default;
            Ticket.Save(TicketFilepath);
        }

        public FileTicket Ticket { get; }

        public string Filepath { get; private set; }

        public string Filename => Ticket.Filename;

        public string TicketFilepath => Filepath + ".ticket";

        public bool IsReadOnly { get; set; }

        public DocumentItemStatus Status
        {
            get => status;
            set
            {
                status = value;
                Ticket.NotifyPropertyChanged(nameof(FileTicket.StatusString));
            }
        }

        /// <summary>
        /// The document was renamed on disk; the ticket follows it.
        /// </summary>
        public void ChangeFilepath(string filepath)
        {
            Filepath = filepath;
            Ticket.Filename = Path.GetFileName(filepath);
        }

        /// <summary>
        /// Sends the file as a new revision when its content changed since the last upload.
        /// </summary>
        public async Task TryUploadIfNotUploaded(MainWindow mainWindow)
        {
            // Negative ids are conversion copies, which their conversion uploads.
            if (Ticket.IdDokument <= 0 || Status == DocumentItemStatus.Downloading || Status == DocumentItemStatus.Converting
                || Status == DocumentItemStatus.Uploading || !File.Exists(Filepath))
            {
                return;
            }

            string hash = Hasher.GetMD5Hash(Filepath);
            if (hash == Ticket.Hash)
            {
                return;
            }
            // Content that failed before waits for a new change or the retry bar, which also shows
            // for an error kept in the ticket from an earlier run.
            if (hash == Ticket.HashError)
            {
                mainWindow.RefreshTrayIcon();
                return;
            }

            Status = DocumentItemStatus.Uploading;
            try
            {
                await UploadAsync(mainWindow, hash, Ticket.Revision, true);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "{Type} - Upload failed. IdDokument={IdDokument}", nameof(DocumentItem), Ticket.IdDokument);
                SetError(mainWindow, hash, ex.Message);
            }
        }

        /// <summary>
        /// A null revision overwrites the server's without the revision check.
        /// </summary>
        private async Task UploadAsync(MainWindow mainWindow, string hash, int? revision, bool canLogin)
        {
            Log.Information("{Type} - Upload. IdDokument={IdDokument}, Rev={Revision}, Endpoint={Endpoint}", nameof(DocumentItem), Ticket.IdDokument, revision, Ticket.Endpoint);
            var result = await DocumentUploader.UploadDocumentAsync(Ticket.Endpoint, Ticket.Token, Filepath, revision);
            if (result.IsSuccess)
            {
                Ticket.Revision = result.Data.Info.RevizeAktualni;
                Ticket.SysRowId = result.Data.Info.SysRowId;
                SetClosed(hash);
                Status = DocumentItemStatus.Uploaded;
                DocumentSaved?.Invoke(Ticket);
                mainWindow.RefreshTrayIcon();
                return;
            }

            Log.Warning("{Type} - Upload failed. Result={Result}, Error={Error}, IdDokument={IdDokument}, Endpoint={Endpoint}", nameof(DocumentItem), result.Message, result.Data.ErrorResult, Ticket.IdDokument, Ticket.Endpoint);
            switch (result.Data.ErrorResult)
            {
                case UploadErrorResults.Conflict:
                    DialogConflictStates state = mainWindow.OpenDialogConflict(LocalizationLocal.GetString("DO_RevisionConflict"), LocalizationLocal.GetString("DO_RevisionHigherExists"));
                    if (state == DialogConflictStates.Overwrite)
                    {
                        await UploadAsync(mainWindow, hash, null, canLogin);
                    }
                    else if (state == DialogConflictStates.Cancel)
                    {
                        SetError(mainWindow, hash, LocalizationLocal.GetString("DO_RevisionConflict"));
                    }
                    else
                    {
                        if (state == DialogConflictStates.CreateCopy)
                        {
                            File.Copy(Filepath, Path.Combine(Path.GetDirectoryName(Filepath),
                                $"{Path.GetFileNameWithoutExtension(Filepath)} ({DateTime.Now:yyyy-MM-dd HH-mm-ss}){Path.GetExtension(Filepath)}"));
                        }
                        await DownloadNewerAsync(mainWindow, hash);
                    }
                    break;
                case UploadErrorResults.Forbidden:
                    // The token expired: a new one is asked for by signing in, and used once.
                    string token = canLogin ? mainWindow.OpenDialogLogin(Filename, Ticket.Endpoint, Ticket.IdDokument) : null;
                    if (token == DialogLogin.STATUS_DOCUMENT_NOTFOUND)
                    {
                        SetError(mainWindow, hash, LocalizationLocal.GetString("DocumentNotFound"));
                    }
                    else if (token == null)
                    {
                        SetError(mainWindow, hash, LocalizationLocal.GetString("DO_TokenExpired"));
                    }
                    else
                    {
                        Ticket.Token = token;
                        Ticket.Save(TicketFilepath);
                        await UploadAsync(mainWindow, hash, revision, false);
                    }
                    break;
                default:
                    SetError(mainWindow, hash, result.Message);
                    break;
            }
        }

        /// <summary>
        /// The server's revision replaces the local file, and the ticket follows it.
        /// </summary>
        private async Task DownloadNewerAsync(MainWindow mainWindow, string hash)
        {
            var info = await DocumentDownloader.DocumentInfo(Ticket.Endpoint, Ticket.Token);
            if (!info.IsSuccess)
            {
                SetError(mainWindow, hash, info.Message);
                return;
            }

            var download = await DocumentDownloader.DownloadDocument(Ticket.Endpoint, Ticket.IdDokument, Ticket.Token);
            if (!download.IsSuccess)
            {
                SetError(mainWindow, hash, download.Message);
                return;
            }

            // A server file name of its own: the item moves to it before the old files go, so
            // the watcher does not take their deletion for the document's.
            if (download.Data != Filepath)
            {
                string oldFilepath = Filepath;
                string oldTicketFilepath = TicketFilepath;
                ChangeFilepath(download.Data);
                File.Delete(oldFilepath);
                File.Delete(oldTicketFilepath);
            }

            Ticket.Revision = info.Data.RevizeAktualni;
            Ticket.SysRowId = info.Data.SysRowId;
            SetClosed(Hasher.GetMD5Hash(Filepath));
            Status = DocumentItemStatus.Default;
            mainWindow.RefreshTrayIcon();
        }

        /// <summary>
        /// Nothing is left to send: the ticket takes the content's hash, drops any error and is
        /// saved.
        /// </summary>
        private void SetClosed(string hash)
        {
            Ticket.Hash = hash;
            Ticket.HashError = null;
            Ticket.ErrorMessage = null;
            Ticket.Status = FileTicketStatus.Closed;
            Ticket.Save(TicketFilepath);
        }

        /// <summary>
        /// The content of this hash failed. For a server document RefreshTrayIcon then turns the
        /// icon red and shows the retry bar.
        /// </summary>
        private void SetError(MainWindow mainWindow, string hash, string message)
        {
            Status = DocumentItemStatus.Error;
            Ticket.HashError = hash;
            Ticket.ErrorMessage = message;
            Ticket.Save(TicketFilepath);
            mainWindow.RefreshTrayIcon();
        }

        public async Task ProcessActionAsync(MainWindow mainWindow, SynchronizerArgumentAction action, string metadata)
        {
            if (action == SynchronizerArgumentAction.Download)
            {
                // The shell opens the document in its default program.
                try
                {
                    Process.Start(Filepath);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "{Type} - Open failed. Filepath={Filepath}", nameof(DocumentItem), Filepath);
                    mainWindow.OpenDialogInfo(LocalizationLocal.GetString("DO_Error"), ex.Message);
                }
                return;
            }

            ConversionType conversionType = action switch
            {
                SynchronizerArgumentAction.AuthorizedConversionLE => ConversionType.Legal2ElectronicNamed,
                SynchronizerArgumentAction.AuthorizedConversionLEzMU => ConversionType.Legal2ElectronicUnnamed,
                SynchronizerArgumentAction.AuthorizedConversionLEzMUWS => ConversionType.LegalCopy2Electronic,
                SynchronizerArgumentAction.AuthorizedConversionEL => ConversionType.Electronic2LegalNamed,
                SynchronizerArgumentAction.AuthorizedConversionELzMU => ConversionType.Electronic2LegalUnnamed,
                _ => throw new ArgumentOutOfRangeException(nameof(action))
            };

            DialogAuthConversionResult data = mainWindow.OpenDialogAuthConversion(conversionType, Filename);
            if (data == null)
            {
                DocumentConversionCanceled?.Invoke(Ticket);
                return;
            }

            // The conversion works on this copy of the document, not on the cached original.
            Status = DocumentItemStatus.Converting;
            Ticket.Status = FileTicketStatus.Converting;
            DialogProgress progress = mainWindow.OpenDialogProgress(LocalizationLocal.GetString("DO_AuthorizedConversionRunning"));
            string conversionNumber = null;
            string message = null;
            try
            {
                conversionNumber = AuthorizedConversion.Convert(conversionType, data, Filepath);
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }
            finally
            {
                mainWindow.CloseDialog(progress);
            }

            var log = await LogClient.LogAuthorizedConversionAsync(Ticket.Endpoint, Ticket.Token, conversionType.ToString(), message == null ? "success" : "fail",
                data.Username, data.OznaceniVstupu, data.DatumSepsani, conversionNumber, message);
            Log.Information("{Type} - Conversion. Result={Result}, Number={Number}, Log={Log}, IdDokument={IdDokument}", nameof(DocumentItem), message, conversionNumber, log.IsSuccess ? log.Data.ToString() : log.Message, Ticket.IdDokument);
            if (message != null)
            {
                SetError(mainWindow, null, message);
                mainWindow.OpenDialogInfo(LocalizationLocal.GetString("AuthorizedConversionFailed"), message);
                return;
            }

            // The result is a new document of the case the metadata names.
            var upload = await DocumentUploader.UploadDocumentByActionAsync(action, metadata, Ticket.Endpoint, Ticket.Token, Filepath);
            if (!upload.IsSuccess)
            {
                string error = upload.Data.ErrorResult == UploadErrorResults.Forbidden ? LocalizationLocal.GetString("DO_TokenExpired")
                    : upload.Data.ErrorResult == UploadErrorResults.Conflict ? LocalizationLocal.GetString("DO_RevisionConflict") : upload.Message;
                SetError(mainWindow, null, error);
                mainWindow.OpenDialogInfo(LocalizationLocal.GetString("DO_Error"), error);
                return;
            }

            SetClosed(Hasher.GetMD5Hash(Filepath));
            Status = DocumentItemStatus.Uploaded;
            DocumentConversionCompleted?.Invoke(Ticket);
        }
    }
}
