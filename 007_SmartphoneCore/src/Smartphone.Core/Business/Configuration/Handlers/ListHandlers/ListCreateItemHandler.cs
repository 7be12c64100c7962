using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    /// <summary>
    /// Hands the list key's string form to JsonOperation. It never stops the action chain.
    /// </summary>
    public class ListCreateItemHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Gets or sets the name of the list key property.
        /// </summary>
        /// <value>The name of the list key property.</value>
        public string ListKeyPropertyName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the json operation.
        /// </summary>
        /// <value>The json operation.</value>
        public IJsonObjectOperation JsonOperation
        {
            get;
            set;
        }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var listKeyProperty = context.GetProperty(ListKeyPropertyName, ContextSource);

            // An empty string form counts as missing, so JsonOperation never receives an empty
            // key.
            if(listKeyProperty != null && ! string.IsNullOrEmpty(listKeyProperty.ToString()))
            {
                this.JsonOperation.Handle(listKeyProperty.ToString(), context, ContextSource);
            }
            
            // continue processing
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
