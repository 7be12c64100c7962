/*
 * Contract that turns a string and an int size into a byte array.
 */
namespace Smartphone.Core.Framework.BarcodeParsing
{
    public interface IQRGenerator
    {
        byte[] Generate(string data, int size);
    }
}
