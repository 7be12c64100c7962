/*
 * Builds a graph PDF from a JObject entity and returns a string asynchronously.
 */
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace Smartphone.Core.Framework
{
    public interface IPdfProvider
    {
        Task<string> GenerateGeotabGraphPdf(string fileName, JObject entity);
    }
}
