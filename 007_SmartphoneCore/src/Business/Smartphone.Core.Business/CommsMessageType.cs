/*
 * Lists the four operation kinds a comms message can carry.
 */
namespace Smartphone.Core.Business
{
    public enum CommsMessageType
    {
        Post,
        Put,
        Patch,
        Delete
    }
}
