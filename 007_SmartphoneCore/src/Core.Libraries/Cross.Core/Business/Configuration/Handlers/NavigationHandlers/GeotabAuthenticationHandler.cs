/*
 * Authenticates the shared GeotabManager with credentials read from the context. If the
 * ServiceRegistry has no manager, one is created and registered first. UserName and Password hold
 * the names of the context properties, not the credentials themselves. The handler returns true
 * once Authenticate has been awaited.
 */
using System;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
using System.Security.Cryptography;

using Serilog;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public class GeotabAuthenticationHandler : SharedActionHandler
    {
        /// <summary>
        ///     Name of the property to load for the API Username.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        ///     Name of the property to load for the API Password.
        /// </summary>
        public string Password { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var geotab = ServiceRegistry.RequestService<GeotabManager>();
            if (geotab == null)
            {
                geotab = new GeotabManager();
                ServiceRegistry.RegisterService(typeof(GeotabManager), geotab, false);
            }

            // A missing property gives a null credential, not an empty string. Both values are set
            // on the manager before Authenticate is awaited.
            geotab.UserName = context.GetProperty(this.UserName)?.ToString();
            geotab.Password = context.GetProperty(this.Password)?.ToString();

            await geotab.Authenticate().ConfigureAwait(false);

            return true;
        }
    }
}
