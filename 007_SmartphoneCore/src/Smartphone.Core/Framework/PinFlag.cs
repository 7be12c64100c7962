/*
 * Pin states: Normal (0, the default), Highlight and Error.
 */
namespace Smartphone.Core.Framework
{
    public enum PinFlag
    {
        Normal,
        Highlight,
        Error
    }
}
