/*
 * Gives profiled objects a read-only Guid instance id and a settable name.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using System;

namespace Smartphone.Core.Business.Configuration.Handlers
{
    public interface IProfileObject
    {
        Guid InstanceId { get; }

        string Name { get; set; }
    }
}
