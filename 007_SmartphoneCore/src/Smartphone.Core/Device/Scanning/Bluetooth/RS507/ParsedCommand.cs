namespace Smartphone.Core.Device.Scanning.Bluetooth.RS507
{
    /// <summary>
    /// The result of parsing a command from the bytes received.
    /// </summary>
    public class ParsedCommand<T>
    {
        public ParsedCommand(T command, Rs507CommandValidityState parseResult, bool shouldSendAcknowledgement)
        {
            Command = command;
            ParseResult = parseResult;
            ShouldSendAcknowlegement = shouldSendAcknowledgement;
        }

        // The command, when one could be read
        public T Command { get; private set; }

        public Rs507CommandValidityState ParseResult { get; private set; }

        // Whether the sender waits for an ACK (or a NAK, when the command was damaged)
        public bool ShouldSendAcknowlegement { get; private set; }
    }
}
