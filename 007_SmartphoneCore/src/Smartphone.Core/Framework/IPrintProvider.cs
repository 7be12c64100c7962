/*
 * Async contract to print one file by name or a list of files, each giving a bool.
 */
using Smartphone.Core.Business.DataObjects;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Framework
{
    public interface IPrintProvider
    {
        Task<bool> PrintFile(string fileName);

        Task<bool> PrintFiles(List<string> files);
    }
}
