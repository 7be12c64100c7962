using System.Linq;

namespace Smartphone.Core.DAL
{
    /// <summary>
    /// When the system loses connection with a database and there isnt one locally, it needs to load the configuraton from a local configuration.
    /// </summary>
    public interface IFilesystemConfigurationProvider
    {
        /// <summary>
        /// Load the configuration into the local db.
        /// </summary>
        bool LoadConfiguration();
    }
}
