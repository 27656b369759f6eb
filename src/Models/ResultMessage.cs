namespace JalviLor.Models
{
    /// <summary>
    /// Result message object
    /// </summary>
    /// <typeparam name="T">Type of data as generic type</typeparam>
    public class ResultMessage<T>
    {
        /// <summary>
        /// Leaves IsSuccess false and both Data and Message null.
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
            IsSuccess = success;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="success">Result success</param>
        /// <param name="errorMessage">Error message if the request fails</param>
        public ResultMessage(bool success, string errorMessage)
        {
            // By convention success is false whenever an error message is given.
            IsSuccess = success;
            Message = errorMessage;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="success">Result success</param>
        /// <param name="data">Data of the result</param>
        public ResultMessage(bool success, T data)
        {
            IsSuccess = success;
            Data = data;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="success">Result success</param>
        /// <param name="errorMessage">Error message if the request fails</param>
        /// <param name="data">Data of the result</param>
        public ResultMessage(bool success, string errorMessage, T data)
        {
            IsSuccess = success;
            Message = errorMessage;
            Data = data;
        }
        /// <summary>
        /// Success
        /// </summary>
        public bool IsSuccess { get; set; }
        /// <summary>
        /// Data as generic
        /// </summary>
        public T Data { get; set; }
        /// <summary>
        /// Error message
        /// </summary>
        public string Message { get; set; }
    }
}
