/*
 * JSON-shaped models for provisioning data. ProvisioningApplication keeps its global configuration
 * and processes as unparsed JTokens, Settings carries a base URL and environment name, and
 * ProvisioningProcess describes one process with its version, revision and raw configuration.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
    public class ProvisioningApplication : IProvisioningApplication
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Desc { get; set; }

        public int CustomerId { get; set; }

        public int SettingsId { get; set; }

        public DateTimeOffset LastModified { get; set; }
        
        public JToken GlobalConfiguration { get; set; }

        /// <summary>
        /// ProcessLinks does not affect HasProcessData; only Processes is checked.
        /// </summary>
        public string[] ProcessLinks { get; set; }

        public JToken Processes { get; set; }

        public Settings Settings { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// As in Configuration, only a null Processes means no process data.
        /// </summary>
        public bool HasProcessData => this.Processes != null;
    }

    public class Settings
    {
        public string BaseUrl { get; set; }
        public string EnvironmentName { get; set; }
    }

    /// <summary>
    /// No typed property of ProvisioningApplication uses this class, since Processes is a JToken.
    /// </summary>
    public class ProvisioningProcess
    {
        public int Id { get; set; }

        public int CustomerId { get; set; }
        public string Name { get; set; }

        public string Version { get; set; }

        public int Revision { get; set; }

        public DateTimeOffset LastModified { get; set; }
        
        public JToken Configuration { get; set; }
        
        public bool IsDeleted { get; set; }
    }
}
