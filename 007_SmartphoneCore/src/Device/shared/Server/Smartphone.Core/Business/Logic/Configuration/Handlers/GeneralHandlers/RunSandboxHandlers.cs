/*
 * Packages configured handler lists into a SandboxExecutor, initialises it from the current
 * context with a name and initial generated properties, and registers it with the SandboxManager.
 * Nothing here awaits the sandbox's handlers. Success is reported once registration has been
 * requested, including when no SandboxManager is registered and the sandbox is never registered.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GeneralHandlers
{
    public class RunSandboxHandlers : SharedActionHandler
    {
        public string Name { get; set; }

        /// <summary>
        /// Pairs of property name and generator handed to the sandbox when it is initialised.
        /// </summary>
        public List<Tuple<string, IPropertyGenerator>> InitialProperties { get; set; }

        public List<IDynamicFormActionHandler> MainHandlers { get; set; }

        public List<IDynamicFormActionHandler> SuccessHandlers { get; set; }

        public List<IDynamicFormActionHandler> FailureHandlers { get; set; }

        public List<IDynamicFormActionHandler> ExtraHandlers { get; set; }

        /// <summary>
        /// Passed to the executor unchanged; its effect lies in SandboxExecutor.
        /// </summary>
        public bool IncludeGlobalHandlers { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // FailureHandlers here maps to the executor's FailedHandlers property.
            var sandbox = new SandboxExecutor
            {
                MainHandlers = MainHandlers,
                SuccessHandlers = SuccessHandlers,
                FailedHandlers = FailureHandlers,
                ExtraHandlers = ExtraHandlers,
                IncludeGlobalHandlers = IncludeGlobalHandlers
            };
            // Initialisation happens before registration, so the manager only receives a sandbox
            // that is already set up.
            sandbox.Initialize(context, Name, InitialProperties);

            var sbt = ServiceRegistry.RequestService<SandboxManager>();
            sbt?.RegisterSandbox(sandbox);

            return Task.FromResult(true);
        }
    }
}
