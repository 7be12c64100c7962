using Smartphone.Core.Framework;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.SAL;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    /// <summary>
    /// Logs on through the server API with values read from the context. Each property name is
    /// optional, and an unset name or a null value is passed as an empty string.
    /// </summary>
    public class AuthenticationWebServiceHandler : SharedActionHandler
    {
        public string LogonIdProperty { get; set; }
        public string LocationProperty { get; set; }
        public string PasswordProperty { get; set; }
        public string EnvironmentName { get; set; }

        public BlobPropertySelector CustomDataSelector { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var sapi = ServiceRegistry.RequireService<IServerApi>();
            var logonId = string.IsNullOrEmpty(LogonIdProperty) ? null : context.GetProperty(LogonIdProperty, ContextSource);
            var location = string.IsNullOrEmpty(LocationProperty) ? null : context.GetProperty(LocationProperty, ContextSource);
            var password = string.IsNullOrEmpty(PasswordProperty) ? null : context.GetProperty(PasswordProperty, ContextSource);

            string customDataValue = null;
            // Custom data stays null without a selector. With a selector, it must return a
            // non-null value because ToString is called on it.
            if (CustomDataSelector != null)
                customDataValue = CustomDataSelector.GetProperty(context).ToString();
            
            sapi.Logon(logonId == null ? string.Empty : logonId.ToString(),
                location == null ? string.Empty : location.ToString(),
                password == null ? string.Empty : password.ToString(),
                customDataValue, EnvironmentName);

            return Task.FromResult(true);
        }
    }
}
