namespace JalviLor.Models
{
    /// <summary>
    /// Reply of api/doc-opener/issue-token: a new opening token of the document.
    /// </summary>
    public class TokenInfo
    {
        public string Token { get; set; }
    }
}
