using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DataObjects;

using Newtonsoft.Json.Linq;

namespace Smartphone.Core.DAL
{
    /// <summary>
    /// Interface to the Configuration Database that stores the applications and their data, changes must be propagated to the platform specific implementations
    /// </summary>
    public interface IConfigurationDatabase
    {
        /// <summary>
        /// Get the last modified date of the applications
        /// </summary>
        /// <returns>The date since application was last modified</returns>
        DateTimeOffset GetLastModifiedApp();

        /// <summary>
        /// Find the application from the data store
        /// </summary>
        /// <param name="appId">The application id</param>
        /// <returns>The Datapplication</returns>
        DataApplication FindApp(int appId);

        /// <summary>
        /// Find the application from the data store
        /// </summary>
        /// <param name="name">The application name</param>
        /// <returns>The DataApplication</returns>
        DataApplication FindApp(string name);

        /// <summary>
        /// Delete the application from the data store
        /// </summary>
        /// <param name="appId">The application id</param>
        void DeleteApp(int appId);

        /// <summary>
        /// Save the application into data store
        /// </summary>
        /// <param name="app"></param>
        void SaveApp(DataApplication app);

        /// <summary>
        /// Purge all the items in the data store
        /// </summary>
        void Purge();
        /// <summary>
        /// Get all the Applications
        /// </summary>
        /// <returns>the IEnumurable of DataApplication</returns>
        IEnumerable<DataApplication> GetApps();

        /// <summary>
        /// Get a lightweight version the Applications
        /// </summary>
        /// <returns>the IEnumurable of DataApplication</returns>
        IEnumerable<DataApplication> GetLightApps();

        /// <summary>
        /// Get the application processes from the application
        /// </summary>
        /// <param name="app">The acoomanying application</param>
        /// <returns>The IEmunerable of Config files</returns>
        IEnumerable<ConfigFile> LoadApplicationProcesses(DataApplication app);

        /// <summary>
        /// Save the system message into data store
        /// </summary>
        /// <param name="json"></param>
        /// <returns>async task</returns>
        Task<bool> SaveSystemMessage(JToken json);

        /// <summary>
        /// Gets the number of system messages
        /// </summary>
        /// <returns>int</returns>
        int GetSystemMessageCount();

        /// <summary>
        /// Delete all system message
        /// </summary>
        /// <returns>async task</returns>
        Task<bool> DeleteSystemMessages();

        /// <summary>
        /// Get all system messages
        /// </summary>
        /// <returns>A JArray</returns>
        JArray GetSystemMessages();

        /// <summary>
        /// Checks the database to see if there are any applications loaded of a given source
        /// </summary>
        /// <param name="source">fluid-agent, configuration-service, ect</param>
        /// <returns>true or false</returns>
        bool Any(ApplicationSource source);
    }
}
