/*
 * Data-only class holding integer ids, a Desc string, a LastModified time offset and a Processes
 * string array, with no logic.
 */
using System;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
    public class Application
    {
        public int Id { get; set; }

        public string Desc { get; set; }

        public int CustomerId { get; set; }

        public int SettingsId { get; set; }

        public DateTimeOffset LastModified { get; set; }

        public string[] Processes { get; set; }
    }
}
