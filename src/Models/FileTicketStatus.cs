namespace JalviLor.Models
{
    /// <summary>
    /// Status of a Conversion Ticket
    /// </summary>
    public enum FileTicketStatus
    {
        /// <summary>
        /// "done" | "unknown":Conversion has not started yet. |
        /// "processing":Conversion is being processed.
        /// </summary>
        Default,                
        /// <summary>
        /// "success":Conversion completed successfully.       
        /// "fail":Unsuccessful conversion.
        /// </summary>
        Closed,
        /// <summary>
        /// Downloading to user machine
        /// </summary>
        Downloading,            
        /// <summary>
        /// Converting to server
        /// </summary>
        Converting              
    }
}
