using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    /// <summary>
    /// Handler that will populate an object property.
    /// </summary>
    public class PopulateObjectPropertiesProcessHandler : ProcessActionHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PopulateObjectPropertiesProcessHandler"/> class.
        /// </summary>
        public PopulateObjectPropertiesProcessHandler():base()
        {
            Properties = new List<Tuple<string, string>>();
            Creators = new List<Tuple<string, IPropertyGenerator>>();
        }

        /// <summary>
        /// Gets or sets the name of the source property.
        /// </summary>
        public string SourcePropertyName { get; set; }
        /// <summary>
        /// Gets or sets the name of the destination property.
        /// </summary>
        public string DestinationPropertyName { get; set; }

        /// <summary>
        /// Gets or sets the list of Item1 being source property to Item2 being destination property.
        /// </summary>
        public List<Tuple<string, string>> Properties { get; set; }

        /// <summary>
        /// Gets or sets the Item1 property name and Item2 places the value on Item1.
        /// </summary>
        public List<Tuple<string, IPropertyGenerator>> Creators { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [create if not exists].
        /// </summary>
        public bool CreateIfNotExists { get; set; }
        /// <summary>
        /// The copy direction depends on the action type. While the process is entering or loading,
        /// properties flow from the parent's bag into this process's bag. For any other action they
        /// flow from this bag back to the parent's bag.
        /// </summary>
        public override Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            JObject source = null;
            JObject destination = null;
            if (action.ActionType == ProcessActionType.ProcessEntering || action.ActionType == ProcessActionType.ProcessLoading)
            {
                source = context.GetProperty(this.SourcePropertyName, EvaluationContextSource.ParentPropertyBag) as JObject;
                destination = context.GetProperty(this.DestinationPropertyName, EvaluationContextSource.PropertyBag) as JObject;
            }
            else
            {
                source = context.GetProperty(this.SourcePropertyName, EvaluationContextSource.PropertyBag) as JObject;
                destination = context.GetProperty(this.DestinationPropertyName, EvaluationContextSource.ParentPropertyBag) as JObject;
            }

            if (destination == null && CreateIfNotExists)
            {
                // Creators are evaluated with the source object as the current item. That item is
                // null when the source is missing or is not an object.
                using (context.WithCurrentItem(source))
                {
                    destination = new JObject();
                    foreach (var creator in this.Creators)
                    {
                        var value = context.GetValue(creator.Item2);
                        if (value != null)
                            destination[creator.Item1] = JToken.FromObject(value);
                    }
                    // The created destination is stored in the same bag it was looked up in.
                    if (action.ActionType == ProcessActionType.ProcessEntering || action.ActionType == ProcessActionType.ProcessLoading)
                    {
                        context.UpdateBag(EvaluationContextSource.PropertyBag, this.DestinationPropertyName, destination);
                    }
                    else
                    {
                        context.UpdateBag(EvaluationContextSource.ParentPropertyBag, this.DestinationPropertyName, destination);
                    }
                }
            }

            // Nothing is copied unless both objects exist. A source property that is absent is
            // written to the destination as null.
            if (source != null && destination != null)
            {
                foreach (var prop in Properties)
                {
                    destination[prop.Item2] = source[prop.Item1];
                }
            }

            return Task.FromResult(true);
        }
    }
}
