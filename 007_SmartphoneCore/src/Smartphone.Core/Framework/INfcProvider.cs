/*
 * Async contract to read an NFC tag or write string content to one.
 */
using System.Threading.Tasks;
namespace Smartphone.Core.Framework
{
    public interface INfcProvider
    {
        Task<string> ReadTag();
        Task<string> WriteTag(string content);
    }
}
