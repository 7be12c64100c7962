/*
 * Selects whether a conversion encodes to Base64 or decodes from it.
 */
namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public enum ConversionType
    {
        Base64Encoding,
        Base64Decoding
    }
}
