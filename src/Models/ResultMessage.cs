namespace JalviLor.Models
{
    /// <summary>
    /// Result message object
    /// </summary>
    /// <typeparam name="T">Type of data as generic type</typeparam>
    public class ResultMessage<T>
    {
        /// <summary>
        /// Leaves Success false and both Data and ErrorMessage null.
        /// </summary>
        public ResultMessage()
        { }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="success">Result success</param>
        public ResultMessage(bool success)
        {
            // Data is left at its default until set by the caller.
            Success = success;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="success">Result success</param>
        /// <param name="errorMessage">Error message if the request fails</param>
        public ResultMessage(bool success, string errorMessage)
        {
            // By convention success is false whenever an error message is given.
            Success = success;
            ErrorMessage = errorMessage;
        }
        /// <summary>
        /// Success
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// Data as generic
        /// </summary>
        public T Data { get; set; }
        /// <summary>
        /// Error message
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
