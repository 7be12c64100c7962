using System;
using Newtonsoft.Json;
using Smartphone.Core.Business.DataObjects;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
    /// <summary>
    /// Defines a minimal interface for representing an application during provisioning.
    /// </summary>
    /// <remarks>
    /// The properties must be work with <see cref="JsonPropertyAttribute"/>s.
    /// </remarks>
    public interface IProvisioningApplication
    {
        /// <summary>
        /// Application identifier.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Name of application.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Time the application was last modified on the server.
        /// </summary>
        DateTimeOffset LastModified { get; }

        /// <summary>
        /// Whether the application has been deleted from the server.
        /// </summary>
        bool IsDeleted { get; }

        /// <summary>
        /// Gets whether the application has any <see cref="ProvisioningProcess"/>es that can be downloaded/installed.
        /// </summary>
        /// <remarks>
        /// If this returns false, only the <see cref="Name"/> and <see cref="IsDeleted"/> properties can be trusted.
        /// </remarks>
        bool HasProcessData { get; }
    }
}
