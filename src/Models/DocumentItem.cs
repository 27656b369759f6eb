using System;
using System.IO;
using System.Threading.Tasks;
using JalviLor.Utils;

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

        public Task TryUploadIfNotUploaded(MainWindow mainWindow)
        {
            return Task.CompletedTask;
        }

        public Task ProcessActionAsync(MainWindow mainWindow, SynchronizerArgumentAction action, string metadata)
        {
            return Task.CompletedTask;
        }
    }
}
