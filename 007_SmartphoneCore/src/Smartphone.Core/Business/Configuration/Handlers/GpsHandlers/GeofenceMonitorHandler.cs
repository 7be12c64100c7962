/*
 * Checks the current GPS position against a set of geofences loaded from the database and raises
 * an inside or outside event on the current process whenever a fence's state changes. The first
 * run loads the fences for each configured entity and registers a database watcher per entity. The
 * list and a loaded flag are kept in the property bag of the shared IGlobalTaskHelper, so later
 * runs and the watcher callback work on that same list. Each run then compares the position with
 * every fence and dispatches events for the fences that flipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Device.Geofencing;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GpsHandlers
{
	public class GeofenceMonitorHandler : SharedActionHandler
	{
		private const string GeofencesLoadedProperty = "GeofencesLoaded";
		private const string GeofencesProperty = "GeofenceList";
		/// <summary>
		/// Each entry holds the entity name passed to the database, the condition that selects its
		/// rows, and the load info used to build a Geofence from a row.
		/// </summary>
		public List<Tuple<string, ICondition,GeofenceLoadInfo>> EntitiesToMonitor { get; set; }
		
		protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
		{
			// See if it's our turn
			var taskHelper = ServiceRegistry.RequestService<IGlobalTaskHelper>();
			// The helper is created and registered on demand, because the geofence list lives in
			// its property bag.
			if (taskHelper == null)
			{
				taskHelper = new GlobalTaskHelper();
				ServiceRegistry.RegisterService(typeof(IGlobalTaskHelper), taskHelper);
			}
			// Loading happens only while the loaded flag is unset. After that, the stored list is
			// reused and kept current by the watchers instead of being reloaded.
			List<Geofence> monitored;
			// Load geofences and set in content bag
			if (taskHelper.PropertyBag[GeofencesLoadedProperty] == null)
			{
				var db = ServiceRegistry.RequestService<IDatabase>();
				monitored = new List<Geofence>();
				foreach (var entry in EntitiesToMonitor)
				{
					// Rows for which GeofenceLoader returns null are dropped.
					monitored.AddRange(db.GetAllJson(entry.Item1, entry.Item2)
						.Values<JObject>().Select(item => GeofenceLoader.GetGeofence(item, entry.Item3, context))
						.Where(g => g != null));
					// Set up to monitor changes in the database for recompile
					var watcher = ServiceRegistry.RequestInstance<IGeofenceDatabaseWatcher>();
					// A new watcher instance per entity carries that entity's condition and load
					// info and reports changes to HandleGeofenceEntityChange.
					watcher.MatchCondition = entry.Item2;
					watcher.LoadInfo = entry.Item3;
					watcher.ChangeDelegate = HandleGeofenceEntityChange;
					db.AddWatcher(entry.Item1, watcher);
				}

				taskHelper.PropertyBag.UpdateBag(GeofencesProperty, monitored);
				taskHelper.PropertyBag.UpdateBag(GeofencesLoadedProperty, true);
			}
			else
			{
				monitored = taskHelper.PropertyBag[GeofencesProperty] as List<Geofence>;
			}
			// The cast gives null when the bag holds no list, and the run then ends without
			// events.
			if (monitored == null) return true;
			// Get current position
			var gps = ServiceRegistry.RequestService<IGpsPositionService>();
			if (gps?.Position == null)
				return true;
			// Evaluate geofence entries to see if they have changed	
			var updated = new List<Geofence>();
			// Iterates a copy, so the watcher callback adding or removing entries in the shared
			// list cannot disturb this loop. The IsInside flags are still updated on the shared
			// Geofence objects.
			var safeCopy = new List<Geofence>(monitored);
			var pos = gps.Position;
			foreach (var g in safeCopy)
			{
				var bInside = pos.IsInside(g);
				if (bInside != g.IsInside)
				{
					updated.Add(g);
					g.IsInside = bInside;
				}
			}
			// Events are sent only after all flags are updated. Each event carries the fence's
			// Association as data, and a Halt result stops the remaining events and returns false.
			foreach (var g in updated)
			{
				if (context.CurrentProcess != null)
				{
					var process = context.CurrentProcess;
					var action = new DynamicFormAction(g.IsInside
						? ActionType.GeofenceInside
						: ActionType.GeofenceOutside);
					action.Data = JToken.FromObject(g.Association);
					var result = await process.ProcessEvent(action);
					if (result?.Result == HandlerResults.Halt) return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Applies a watcher change to the shared list. The item is deserialised into a Geofence
		/// and located with IndexOf, so matching depends on Geofence equality. Insert replaces a
		/// found entry or appends a new one, Remove deletes a found entry, and any other change
		/// type is ignored.
		/// </summary>
		private void HandleGeofenceEntityChange(GeofenceChangeType type, JToken item)
		{
			var list = ServiceRegistry.RequireService<IGlobalTaskHelper>().PropertyBag[GeofencesProperty] as List<Geofence>;
			if (list != null)
			{
				var g = item.ToObject(typeof(Geofence)) as Geofence;
				if (g != null)
				{
					var index = list.IndexOf(g);
					if (type == GeofenceChangeType.Insert)
					{
						if (index == -1) list.Add(g);
						else list[index] = g;
					}
					else if(type == GeofenceChangeType.Remove && index != -1)
					{
						list.RemoveAt(index);
					}
				}
			}
		}
	}
}
