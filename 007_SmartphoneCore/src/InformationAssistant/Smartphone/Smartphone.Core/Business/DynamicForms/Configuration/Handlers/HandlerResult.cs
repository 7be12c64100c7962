namespace Smartphone.Core.Business.Configuration.Handlers
{
    /// <summary>
    /// Represents the result from a <see cref="DynamicFormAction"/>
    /// </summary>
    public class HandlerResult
    {
        /// <summary>
        /// Gets or sets the <see cref="DynamicFormActionHandler"/> result.
        /// </summary>
        public HandlerResults Result { get; set; }

        /// <summary>
        /// Gets or sets the data result from the <see cref="DynamicFormActionHandler"/>.
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HandlerResult"/> class with
        /// an intial result code.
        /// </summary>
        /// <param name="result">The <see cref="HandlerResults"/> result code.</param>
        public HandlerResult(HandlerResults result)
        {
            // Data is left null. Handlers that return data set it after construction.
            Result = result;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HandlerResult"/> class that
        /// lets the handler chain continue.
        /// </summary>
        public HandlerResult() : this(HandlerResults.Continue)
        {
        }

    }
}
