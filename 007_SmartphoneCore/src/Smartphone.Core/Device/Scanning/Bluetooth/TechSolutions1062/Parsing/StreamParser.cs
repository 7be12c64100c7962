/*
 * Contract that parses from a MemoryStream and returns an int result.
 */
using System.IO;

namespace Smartphone.Core.Device.Scanning.Bluetooth.TechSolutions1062.Parsing
{
    public interface IStreamParser
    {
        int Parse(MemoryStream ms);
    }
}
