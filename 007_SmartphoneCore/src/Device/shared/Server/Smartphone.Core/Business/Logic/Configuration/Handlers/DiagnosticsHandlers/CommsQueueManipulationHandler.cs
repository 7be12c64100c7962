/*
 * Lets configuration rewrite messages in the comms queue. Every queued item is turned into a
 * JObject, and those matching FetchCondition have each configured property overwritten with a
 * generated value. Each edited item is then deserialised back into a CommsMessage and passed to
 * the queue manager's AddItem. After the loop the server API, if registered, is asked to reset its
 * comms queue. A missing condition or an empty operation list makes the handler a no-op that
 * reports success, while a missing queue manager reports failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Conditions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers
{
    public class CommsQueueManipulationHandler : SharedActionHandler
    {
        /// <summary>
        /// Evaluated against each queue item's JSON form to pick which items get rewritten.
        /// </summary>
        public ICondition FetchCondition { get; set; }

        /// <summary>
        /// Pairs of property name and generator; a null generated value leaves that property as it
        /// was.
        /// </summary>
        public List<Tuple<string, IPropertyGenerator>> Operations { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            /* This is a rather blunt instrument, which allows for small manipulations on the content of the comms queue
             * If we get complicated, it is highly likely we will need to move to something far more secure
             */
            if (null == FetchCondition || null == Operations || !Operations.Any())
            {
                return Task.FromResult(true);
            }

            var queueManager = ServiceRegistry.RequestService<CommsQueueManager>();
            if (null == queueManager)
            {
                return Task.FromResult(false);
            }

            // JObject.FromObject serialises each item into a new JSON tree, so the edits below
            // work on copies until AddItem is called.
            var jArray = new JArray(queueManager.GetItems().Select(JObject.FromObject));
            // ToList fixes the matching set before any edits, so a rewrite cannot change which
            // items the condition selected.
            var jObjects = jArray.Values<JObject>().Where(t => context.Evaluate(FetchCondition, t)).ToList();
            foreach (var jObject in jObjects)
            {
                foreach (var operation in Operations)
                {
                    var value = context.GetValue(operation.Item2, jObject);
                    if (null != value)
                    {
                        jObject[operation.Item1] = JToken.FromObject(value);
                    }
                }

                // The edited JSON must still deserialise as a CommsMessage, so operations should
                // only target properties that type can hold.
                var cm = jObject.ToString().DeserializeJsonString<CommsMessage>();
                queueManager.AddItem(cm);
            }

            var serverApi = ServiceRegistry.RequestService<IServerApi>();
            // Runs once after all items are re-added, and only when an IServerApi is registered.
            serverApi?.ResetCommsQueue();

            return Task.FromResult(true);
        }
    }
}
