using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
    /// <summary>
    /// A <see cref="DynamicFormActionHandler"/> that initializes and runs an application based on the contents of a property.
    /// </summary>
    public class RunApplicationHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Name of property that contains application identifier.
        /// </summary>
        public string PropertyName { get; set; }

        /// <inheritdoc />
        /// <example>
        /// This shows how the <see cref="RunApplicationHandler"/> can be called with Javascript.
        /// <code>await host.RunAction("run", new { PropertyName = "__app" });</code>
        /// </example>
        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // The value is converted to text and parsed as an int. Null or non-numeric values are
            // skipped silently and Continue is still returned.
            var app = context.GetProperty(PropertyName, ContextSource);

            if (app != null)
            {
                if (int.TryParse(app.ToString(), out var id))
                {
                    var cm = ServiceRegistry.RequireService<IConfigurationManager>();

                    // CurrentProcess is passed as null when it is not an IProcess.
                    await cm.RunApplication(id, context.CurrentProcess as IProcess);
                }
            }

            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
