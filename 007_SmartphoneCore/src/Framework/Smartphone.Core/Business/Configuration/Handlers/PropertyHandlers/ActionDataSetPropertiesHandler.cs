/*
 * Copies values out of an action's JSON data into the property bag: one bag property per
 * configured path, or the whole data object under PropertyName when no paths are configured. Each
 * value goes through UpdateBag with the handler's UpdateSource. The handler always answers
 * Continue, so later handlers still run, and data that is not a JObject is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    /// <summary>
    /// This Handler stores a value found in Action Data JObject by searching a list of paths to a value in the property bag
    /// </summary>
    public class ActionDataSetPropertiesHandler : DynamicFormActionHandler
    {
        public ActionDataSetPropertiesHandler()
        {
            Properties = new List<Tuple<string, string>>();
        }

        /// <summary>
        /// Each tuple pairs a SelectToken path into the action data (Item1) with the bag property
        /// to write (Item2).
        /// </summary>
        public List<Tuple<string, string>> Properties { get; set; }

        public string PropertyName { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            if (action.Data != null)
            {
                if (action.Data is JObject actionData)
                {
                    foreach (var prop in Properties)
                    {
                        var data = actionData.SelectToken(prop.Item1);

                        if (data != null)
                        {
                            // Objects are stored as tokens and any other token as its ToString
                            // text, so data {"a":{"b":5}} with path a.b stores the string "5"; a
                            // path that matches nothing writes nothing.
                            if (data is JObject) // Assume data is serialized JSON
                            {
                                context.UpdateBag(UpdateSource, prop.Item2, data);
                            }
                            else
                            {
                                context.UpdateBag(UpdateSource, prop.Item2, data.ToString());
                            }
                           
                        }
                    }

					// The whole object is stored only when no paths are configured and
					// PropertyName is set.
					if(Properties.Any() == false && !String.IsNullOrEmpty(PropertyName))
					{
						context.UpdateBag(UpdateSource, PropertyName, action.Data);
					}
                }
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
