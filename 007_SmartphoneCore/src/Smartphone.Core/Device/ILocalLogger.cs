namespace Smartphone.Core.Device
{
    /// <summary>
    /// Write a line out to a local log.
    /// </summary>
    public interface ILocalLogger
    {
        /// <summary>
        /// Write a debug level message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        void WriteDebug(string message);
    }
}
