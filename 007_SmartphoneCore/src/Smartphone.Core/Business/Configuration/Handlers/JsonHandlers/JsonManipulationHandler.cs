/*
 * Runs a configurable JSON pipeline over a value taken from the evaluation context and stores the
 * result under ResultProperty. The handler chooses the source, either a named property or the
 * current token, and chooses sync or async mode. JsonManipulator turns the source into a token
 * sequence, directly or through InitialSelector, passes it through each list operation in order,
 * and then aggregates it or wraps it back into a JArray. In sync mode the manipulator writes the
 * result to the bag; in async mode the handler writes it.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.Configuration.Json.ListOperations;
using Smartphone.Core.Business.Configuration.Handlers.JsonHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Framework.Profiler;

namespace Smartphone.Core.Business.Configuration.Handlers.JsonHandlers
{
    public class JsonManipulationHandler : SharedActionHandler
    {
        public JsonManipulator Manipulator { get; set; }

        public string OriginalProperty { get; set; }

        public string ResultProperty { get; set; }

        /// <summary>
        /// Checked only when the source is a property rather than the current token. If
        /// ResultProperty already holds a non-null value in the property bag, the handler returns
        /// true at once and does no work.
        /// </summary>
        public bool BreakOnExistingProperty { get; set; }

        public bool UseBagAsSource { get; set; }

        /// <summary>
        /// Async mode is on when this is set or when the configuration manager's UseAsyncHandlers
        /// is on.
        /// </summary>
        public bool Async { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            if (!this.UseBagAsSource && this.BreakOnExistingProperty &&
                context.GetProperty(this.ResultProperty, EvaluationContextSource.PropertyBag) != null) return true;

            var configManager = ServiceRegistry.RequestService<IConfigurationManager>();
            bool async = Async || configManager.UseAsyncHandlers;

            // With UseBagAsSource the current token is the source and OriginalProperty is ignored.
            // Otherwise OriginalProperty is read from ContextSource, or from the property bag when
            // ContextSource is null.
            var start = UseBagAsSource 
                ? context.GetItem(EvaluationContextSource.CurrentToken) 
                : context.GetProperty(OriginalProperty, ContextSource ?? EvaluationContextSource.PropertyBag);
            object result = null;

            // In async mode ManipulateJson skips its own bag write. The handler then writes the
            // result, even a null one, through UpdatePropertyAsync after the manipulation has
            // returned.
            if (async)
            {
                await context.GetPropertyAsync(ResultProperty, UpdateSource);
            }

            // A null source skips the pipeline and leaves the result null.
            if (start != null)
            {
                // either synchronous or asynchronous processing, just run it!
                result = Manipulator.ManipulateJson(context, start, ResultProperty, async, ProfilerRun, UpdateSource);
            }

            // in the async case, once we're done, take the generated resulting object, and write it back
            // into the property bag

            if (async)
            {
                // update only after result has been calculated
                context.UpdatePropertyAsync(
                    UpdateSource,
                    ResultProperty,
                    result ,
                    PropertyBag.PropertyBagUpdateType.Default);
            }

            // Every path returns true, so callers see success even when nothing was computed.
            return true;
        }

        public override string Diagnostics => $"Converting {OriginalProperty} to {ResultProperty} with {Manipulator.ToString()}";
    }

    /// <summary>
    /// Holds one pipeline: an optional initial selector, an ordered list of list operations, and an
    /// optional aggregator.
    /// </summary>
    public class JsonManipulator
    {
        public JsonManipulator()
        {
            Operations = new List<IJsonListOperation>();
        }

        public IJsonInitialSelector InitialSelector { get; set; }

        public List<IJsonListOperation> Operations { get; set; }
        public JsonAggregator Aggregator { get; set; }

        /// <summary>
        /// No bag write happens when resultProperty is empty or async is true. When profilerRun is
        /// given, each stage is bracketed by profiler start and complete calls.
        /// </summary>
        public object ManipulateJson(EvaluationContext context, object start, string resultProperty = null, bool async = false, Guid? profilerRun = null, EvaluationContextSource? updateSource = null)
        {
            // Stays empty when there is no selector and start is neither a JArray nor a JObject.
            // Without an aggregator that case ends as an empty JArray.
            IEnumerable<JToken> tokens = Enumerable.Empty<JToken>();
            // Set only on the selector path. Every operation receives it as its initial container,
            // and it stays null otherwise.
            JContainer rootContainer = null;
            var profilerManager = ServiceRegistry.RequestService<ProfilerManager>();

            // Initial => either a JSON string or a JSON container
            if (this.InitialSelector == null)
            {
                // we're going to assume that this is the value of a property, and 
                // that the value is a JSON array or object.
                var array = start as JArray;
                if (array != null)
                {
                    tokens = array.Values<JToken>().ToList();
                }
                else
                {
                    var obj = start as JObject;
                    if (obj != null)
                    {
                        tokens = new JArray { obj };
                    }
                }
            }
            else
            {
                // starts with a selector
                if (profilerRun.HasValue)
                {
                    profilerManager.StartExecution(profilerRun, this.InitialSelector);
                }

                // A JArray or a JObject is used as it is. Any other non-null start must be a
                // string of JSON, which is parsed here; a null start gives a null root.
                rootContainer = start as JArray ?? (JContainer)(start as JObject) ?? (start != null ? JObjectExtensions.ParseJsonIgnoreLineInfo((string)start) : null);
                tokens = InitialSelector.Select(rootContainer, context);

                if (profilerRun.HasValue)
                {
                    profilerManager.CompleteExecution(profilerRun, this.InitialSelector);
                }
            }

            // Apply Operations
            foreach (var operation in Operations)
            {
                if (profilerRun.HasValue)
                {
                    profilerManager.StartExecution(profilerRun, operation);
                }

                // Each operation receives the previous one's output, so the order of Operations
                // decides the result.
                tokens = operation.Operate(tokens, rootContainer, context);

                if (profilerRun.HasValue)
                {
                    profilerManager.CompleteExecution(profilerRun, operation);
                }
            }

            // Aggregate
            object result;
            if (Aggregator != null)
            {
                if (profilerRun.HasValue)
                {
                    profilerManager.StartExecution(profilerRun, Aggregator);
                }

                result = Aggregator.Aggregate(tokens, context);
                if (profilerRun.HasValue)
                {
                    profilerManager.CompleteExecution(profilerRun, Aggregator);
                }
            }
            else
            {
                // Without an aggregator the tokens are wrapped back into a JArray. An operation
                // that returns null makes the result null.
                result = tokens == null ? null : new JArray(tokens.ToArray());
            }

            if (!string.IsNullOrEmpty(resultProperty) && !async)
            {
                context.UpdateBag(updateSource, resultProperty, result, false, false);
            }
                
            return result;
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
