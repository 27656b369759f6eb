namespace JalviLor.Models
{
    /// <summary>
    /// A parsed jallevex: link.
    /// </summary>
    public class SynchronizerArguments
    {
        public SynchronizerArguments(SynchronizerArgumentAction action, string endpoint)
        {
            Action = action;
            Endpoint = endpoint;
        }

        public SynchronizerArguments(SynchronizerArgumentAction action, string endpoint, string token, string metadata = null)
            : this(action, endpoint)
        {
            Token = token;
            Metadata = metadata;
        }

        public SynchronizerArgumentAction Action { get; }

        public string Endpoint { get; }

        /// <summary>
        /// Opening token of the document.
        /// </summary>
        public string Token { get; }

        /// <summary>
        /// Base64 of the UTF-8 JSON metadata of an action, see AuthorizedConversionMetadata.
        /// </summary>
        public string Metadata { get; }
    }
}
