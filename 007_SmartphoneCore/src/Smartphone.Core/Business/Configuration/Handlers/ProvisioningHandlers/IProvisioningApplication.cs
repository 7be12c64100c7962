/*
 * Describes a provisioned application: its id, name, deletion flag, last modified time, and
 * whether it has process data.
 */
using System;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
    public interface IProvisioningApplication
    {
        int Id { get; set; }

        string Name { get; set; }

        bool IsDeleted { get; set; }

        DateTimeOffset LastModified { get; set; }

        bool HasProcessData { get; }
    }
}
