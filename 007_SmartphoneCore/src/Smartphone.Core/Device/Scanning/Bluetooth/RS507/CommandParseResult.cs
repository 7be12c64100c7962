/*
 * Outcomes of parsing an RS507 command; Sucess is zero and so the default.
 */
namespace Smartphone.Core.Device.Scanning.Bluetooth.RS507
{
    public enum CommandParseResult
    {
        Sucess,
        Invalid,
        InvalidCheckDigit,
        IncompleteMessage
    }
}
