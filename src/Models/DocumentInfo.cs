namespace JalviLor.Models
{
    /// <summary>
    /// Document as the server describes it in api/doc-opener/info and in the reply to an upload.
    /// </summary>
    public class DocumentInfo
    {
        public int IdDokument { get; set; }

        /// <summary>
        /// File name without the extension.
        /// </summary>
        public string FileName { get; set; }

        public string Ext { get; set; }

        public int RevizeAktualni { get; set; }

        public string SysRowId { get; set; }

        public bool RdOnly { get; set; }
    }
}
