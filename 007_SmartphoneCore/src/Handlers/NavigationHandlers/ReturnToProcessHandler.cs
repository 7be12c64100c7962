using System;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public class ReturnToProcessHandler : SharedActionHandler
    {
        public string ReturnToProcessName { get; set; }
        
        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // Always reports false with HaltOnFail set, so the base handler treats the completed
            // return as a halting result.
            HaltOnFail = true;

            var sandbox = ServiceRegistry.RequireService<IDynamicFormViewModelShared>();
            await sandbox.ReturnToProcess(ReturnToProcessName);

            return false;
        }
    }
}
