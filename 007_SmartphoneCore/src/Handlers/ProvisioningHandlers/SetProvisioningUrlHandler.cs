using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Settings;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
    /// <summary>
    /// A <see cref="DynamicFormActionHandler"/> that sets the base provisioning URL for Sandbox Agent.
    /// </summary>
    public class SetProvisioningUrlHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Name of property that contains the URL.
        /// </summary>
        public string PropertyName { get; set; }

        /// <inheritdoc />
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // Reads via ContextSource, unlike the MCS variant, which reads only the property bag.
            var app = context.GetProperty(PropertyName, ContextSource);

            if (app != null)
            {
                var configBaseUrl = app.ToString();
                // Null or empty values keep the existing URL. The static setting applies to all
                // later Sandbox Agent requests.
                if (!string.IsNullOrEmpty(configBaseUrl))
                {
                    // this changes the static base provisioning URL for the Sandbox Agent
                    AppSettings.ProvisioningUrl = configBaseUrl;
                }
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
