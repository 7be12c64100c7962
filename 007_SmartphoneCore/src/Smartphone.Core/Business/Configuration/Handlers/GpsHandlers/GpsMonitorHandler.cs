/*
 * Starts GPS tracking when the configured conditions allow it, and can also record the current
 * position. Returns false when location permission is refused, no tracking manager is registered
 * or MonitorCondition evaluates false.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GpsHandlers
{
	public class GpsMonitorHandler : SharedActionHandler
	{
		public bool SavePeriodicPosition { get; set; }
		public GpsSettings GpsSettings { get; set; }
		public TrackerSettings TrackerSettings { get; set; }
		public ICondition MonitorCondition { get; set; }
		
		protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
		{
			// Request permission to use location in case later gps tracking is performed.
			var perms = ServiceRegistry.RequestService<IPermissionProvider>();
			if (perms != null)
			{
				var res = await perms.AssertPermission(PermissionCode.Location);
				if (res == false) return res;
			}
			var trk = ServiceRegistry.RequestService<IGpsTrackingManager>();
			if (trk == null)
				return false;
			if (MonitorCondition != null)
			{
				if(context.Evaluate(MonitorCondition) == false)
					return false;
			}
			// Tracking is set up only while GpsManager is null. The initialiser is started, then
			// the tracker is configured before Start is called with the GPS settings.
			if (trk.GpsManager == null)
			{
				// Initialize GPS Manager
				ServiceRegistry.RequestService<IGpsInitialiser>()?.Start();
				trk.Configure(TrackerSettings);
				trk.Start(GpsSettings);
			}

			// Ensure we have the helper for tasks
			if (ServiceRegistry.RequestService<IGlobalTaskHelper>() == null)
			{
				// Registers the shared task helper so that handlers such as GeofenceMonitorHandler
				// find it in place.
				ServiceRegistry.RegisterService<IGlobalTaskHelper>(new GlobalTaskHelper());
			}
			// The position is saved only if a GpsManager exists after the start attempt.
			if (SavePeriodicPosition && trk.GpsManager != null)
			{
				trk.UpdatePosition(trk.GpsManager.Position);
			}
			return true;
		}
	}
}
