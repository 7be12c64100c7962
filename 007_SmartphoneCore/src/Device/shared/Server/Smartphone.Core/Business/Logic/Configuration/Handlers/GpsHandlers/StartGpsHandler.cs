/*
 * Starts location services. If a GPS initialiser is registered, location permission is checked
 * first and the initialiser is started. The position service is then started if present. A denied
 * permission returns false before either service is started.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GpsHandlers
{
    public class StartGpsHandler : SharedActionHandler
    {
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var gpsInitialiser = ServiceRegistry.RequestService<IGpsInitialiser>();
            if (null != gpsInitialiser)
            {
                var permissionsService = ServiceRegistry.RequestService<IPermissionProvider>();
                // With no permission provider the check is skipped, and the initialiser starts
                // unconditionally.
                if (null != permissionsService)
                {
                    var permission = permissionsService.AssertPermission(PermissionCode.Location);
                    // A null answer counts as denied.
                    if (null == permission || !permission.Result)
                    {
                        return Task.FromResult(false);
                    }
                }

                gpsInitialiser?.Start();
            }

            // Runs even when no initialiser is registered, because only the initialiser branch
            // checks permission.
            var positionService = ServiceRegistry.RequestService<IGpsPositionService>();
            positionService?.Start();

            return Task.FromResult(true);
        }
    }
}
