/*
 * Contract for downloading an app's processes. It takes a process, a configuration manager, an app
 * id and a timestamp, and reports success as a bool. initialSync defaults to false and appName
 * defaults to null.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
    public interface IProcessDownloader
    {
        Task<bool> DownloadProcesses(IProcess process, IConfigurationManager cm, int appId, System.DateTimeOffset timestamp, bool initialSync = false, string appName = null);
    }
}
