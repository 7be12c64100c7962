/*
 * Holds one application as a provisioning server delivers it, with its global configuration and
 * processes kept as raw byte arrays and its replacements and base URL as strings.
 */
using System;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
    /// <summary>
    /// Application configuration as delivered by a provisioning server.
    /// </summary>
    public class Configuration : IProvisioningApplication
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public byte[] GlobalConfiguration { get; set; }

        public byte[] Processes { get; set; }

        public string Replacements { get; set; }

        public string BaseUrl { get; set; }

        public bool UseProcessReplacements { get; set; }

        public DateTimeOffset LastModified { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// Only a null Processes counts as missing, so an empty byte array still reports process
        /// data.
        /// </summary>
        public bool HasProcessData => this.Processes != null;

        public int? OldApplicationId { get; set; }
    }
}
