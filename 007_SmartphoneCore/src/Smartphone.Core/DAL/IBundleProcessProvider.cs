/*
 * Loads one process ConfigFile by its file name.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;

namespace Smartphone.Core.DAL
{
    public interface IBundleProcessProvider
    {
        ConfigFile LoadConfig(string fileName);
    }
}
