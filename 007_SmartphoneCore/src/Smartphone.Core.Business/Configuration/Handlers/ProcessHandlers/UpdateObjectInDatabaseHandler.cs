using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    /// <summary>
    /// Action handler that will optionally commit the current process
    /// object to its property bag, and save the result to the database.
    /// </summary>
    public class UpdateObjectInDatabaseHandler : SharedActionHandler
    {
        public UpdateObjectInDatabaseHandler()
        {
            ClearProperties = new List<string>();
        }


        public bool CommitCurrentProcessObject { get; set; }

        public bool SaveCurrentItem { get; set; }

        /// <summary>
        /// If <see cref="CommitCurrentProcessObject"/> is set, then these properties will be removed from the source before commit.
        /// </summary>
        public List<string> ClearProperties { get; set; }

        /// <summary>
        /// Information on how to persist the object in the database - name, credentials, patch or replace.
        /// </summary>
        public PersistenceInfo PersistenceInfo { get; set; }

        /// <summary>
        /// By default, the object will utilise whatever context action is being taken with <see cref="PersistenceInfo"/>.
        /// In a handful of cases, such as .NET-initiated flows, we need to force the persistence info to operate as an Update.
        /// </summary>
        public bool EnforceUpdateOperation { get; set; }

        public List<IDynamicFormActionHandler> FailureHandlers { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // Only an IProcess current process is handled. Anything else reports failure.
            if (!(context.CurrentProcess is IProcess process))
            {
                return false;
            }

            // Cleared on every run so a result from an earlier failure does not carry over.
            this.SpecificResult = null;

            JToken currentItem = context.GetItem(EvaluationContextSource.CurrentToken) as JToken;
            // SaveCurrentItem applies only when a current token exists. Otherwise the process
            // object is saved.
            JToken toUpdate = this.SaveCurrentItem && currentItem != null ? currentItem : process.Object;
            if (CommitCurrentProcessObject)
            {
                // Commit (localise) the object in order to capture any changes before the database update.
                foreach (var clearProperty in ClearProperties)
                {
                    // The properties are removed before GetEntity so they are absent from the
                    // committed entity. This happens only when CommitCurrentProcessObject is set.
                    context.RemoveProperty(UpdateSource, clearProperty);
                }

                var entity = process.PropertyBag.GetEntity(process.Object);
                // With no process object, the built entity itself is saved. Otherwise the entity
                // is submitted to the process and toUpdate keeps the token chosen above.
                if (process.Object == null)
                {
                    toUpdate = entity;
                }
                else
                {
                    process.SubmitUpdatedObject(entity);
                }
            }

            // With nothing to save, the handler succeeds without touching the database.
            if (toUpdate != null)
            {
                var database = ServiceRegistry.RequireService<IDatabase>();
                var result = await database.SaveJson(PersistenceInfo, toUpdate, this.EnforceUpdateOperation);
                // An empty result is treated as failure. Failure handlers then run in order with a
                // NavigateNext action. The first non-Continue result is stored in SpecificResult
                // and ends the run with false. If all of them continue, the handler returns true.
                if (!result.Any() && this.FailureHandlers != null && FailureHandlers.Any())
                {
                    // If we couldn't update a record, then the name may have changed (unlikely) or someone else
                    // may have deleted it. This is assumed to be the case and allows user-specified action to be 
                    // takenin this situation.
                    foreach (var failureHandler in this.FailureHandlers)
                    {
                        failureHandler.SetProfilerRun(this.ProfilerRun);
                        HandlerResult handlerResult = await failureHandler.CallHandler(new DynamicFormAction(ActionType.NavigateNext), context);
                        if (handlerResult.Result != HandlerResults.Continue)
                        {
                            this.SpecificResult = handlerResult.Result;
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
