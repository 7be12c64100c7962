/*
 * Minimal process contract: a property bag, the current page, and an async call that runs a form
 * action and can take an existing profiler run Guid, which defaults to null.
 */
using System;
using Smartphone.Core.Business.Configuration.Actions;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers;

namespace Smartphone.Core.Business.Configuration
{
    public interface IProcessBase
    {
        PropertyBag PropertyBag { get; }

        DynamicPage CurrentPage { get; }

        Task<HandlerResult> ProcessEvent(DynamicFormAction action, Guid? existingProfilerRun = null); 
    }
}
