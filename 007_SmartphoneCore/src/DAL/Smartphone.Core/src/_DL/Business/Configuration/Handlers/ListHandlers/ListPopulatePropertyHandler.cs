using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Json;
using System.Threading.Tasks;
using Smartphone.Core.Framework;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using System;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    /// <summary>
    /// Populates a property on a list from data in another property
    /// </summary>
    /// <seealso cref="Smartphone.Core.Business.Configuration.Actions.DynamicFormActionHandler" />
    public class ListPopulatePropertyHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ListPopulatePropertyHandler()
        {
            PropertyOperations = new List<Tuple<string, IJsonPropertyOperation>>();
            AlternatePropertyOperations = new List<Tuple<string, IJsonPropertyOperation>>();
        }

        public string PropertyName { get; set; }
        public ICondition Condition { get; set; }
        public bool Async { get; set; }

        public List<Tuple<string, IJsonPropertyOperation>> PropertyOperations { get; set; }

        public List<Tuple<string, IJsonPropertyOperation>> AlternatePropertyOperations { get; set; }

        // If "true" skip lightViews in the handler.  Decreases amount of data processed in the handler at the cost of more one-by-one record retrieval if the form has second result set of fully read records.
        public bool IgnoreLightRecords { get; set; }

        /// <summary>
        /// Applies the operation list to each row of the array in PropertyName and writes each
        /// result into that row under the tuple's name. If the value is not an array, every row
        /// step is skipped.
        /// </summary>
        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var configMgr = ServiceRegistry.RequestService<IConfigurationManager>();

            // The async path is used when either this handler or the configuration manager asks
            // for it. The same flag decides whether the property is written back at the end.
            var useAsync = Async || configMgr.UseAsyncHandlers;

            var propertyValue = useAsync ? await context.GetPropertyAsync(PropertyName, ContextSource) : context.GetProperty(PropertyName, ContextSource);

            if (propertyValue is JArray array)
            {
                foreach (var jRow in array.Values<JObject>())
                {
                    // Skip light views only when light records are ignored
                    if (!IgnoreLightRecords || jRow["BBRES_IsLightView"] == null || !jRow["BBRES_IsLightView"].Value<bool>()) 
                    {
                        using (context.WithCurrentItem(jRow))
                        {
                            // The condition is evaluated once per row, with that row as the
                            // current token. A null condition means PropertyOperations always
                            // apply.
                            foreach(var operation in Condition == null || context.Evaluate(Condition, null, EvaluationContextSource.CurrentToken) ? PropertyOperations : AlternatePropertyOperations)
                            {
                                var propertyValueJson = operation.Item2.GetProperty(jRow, context);
                                // A null result leaves the row's existing value untouched.
                                if (propertyValueJson != null)
                                {
                                    // leaving in the ability to set a property value using a JObject manually because ProcessContext doesn't know anything about managed properties
                                    if (propertyValueJson is JObject jObject)
                                    {
                                        jRow[operation.Item1] = jObject; continue;
                                    }
                                    else if (propertyValueJson is JArray jArray) { jRow[operation.Item1] = jArray; continue; }

                                    // A JValue is unwrapped so its inner value can be classified.
                                    // A JValue that holds null then becomes an explicit JSON null
                                    // in the row.
                                    if (propertyValueJson is JValue jValue) { propertyValueJson = jValue.Value; }

                                    if (propertyValueJson == null)
                                    {
                                        jRow[operation.Item1] = JValue.CreateNull();
                                    }
                                    else if(JPropertySetter.IsJValueSupportedValue(propertyValueJson))
                                    {
                                        jRow[operation.Item1] = new JValue(propertyValueJson); continue; ;
                                    }
                                    else
                                    {
                                        // Values that a JValue cannot hold directly are serialized
                                        // into a token tree.
                                        jRow[operation.Item1] = JToken.FromObject(propertyValueJson); continue;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // No need to call if not was not fetched asynchronously
            // For synchronous gets, context.GetProperty will cache the response on 'propertyValue' for us
            if (useAsync)
            {
                // Rows were edited in place, so the array written back is the same instance that
                // was read.
                context.UpdatePropertyAsync(UpdateSource, PropertyName, propertyValue);
            }

            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
