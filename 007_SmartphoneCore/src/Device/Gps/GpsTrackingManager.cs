/*
 * Base class for GPS tracking. Start gets the registered position service and starts it, and
 * subclasses feed each fix into UpdatePosition. A fix is appended to an in-memory JSON cache held
 * in the global property bag and may also be persisted to the BatchFile store. Once the cache
 * reaches BatchSize it is transformed, optionally wrapped, and posted through the server API;
 * cache and store are cleared only when that send reports success. Configure must run before
 * positions arrive, because saving reads its settings, and it reloads any persisted batch into the
 * bag. Stop tries to send whatever is left.
 */
using Smartphone.Core.Business;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.Core.Device.Gps
{
	public abstract class GpsTrackingManager : IGpsTrackingManager
	{
        protected IGpsPositionService _positionService;
        protected GpsPosition _lastPosition;
        private TrackerSettings _settings;
	    /// <summary>
	    /// Key of the JArray cache in the global task helper's property bag, so every instance
	    /// works on the same cache.
	    /// </summary>
	    private const string GpsCachePropertyName = "CachedGps";
        /// <summary>
        /// Static, so all managers share one lock around that single bag entry.
        /// </summary>
        private static readonly object _syncObject = new object();

        public TrackerSettings Settings
	    {
	        get { return _settings; }
	    }

        public IGpsPositionService GpsManager
        {
            get { return _positionService; }
        }

        /// <summary>
        /// Also restores persisted positions that were never sent: when BatchFile is set and the
        /// store has records, they are put into the bag as the cache.
        /// </summary>
        public void Configure(TrackerSettings settings)
	    {
	        _settings = settings;

	        if (!string.IsNullOrEmpty(_settings.BatchFile))
	        {
                IGlobalTaskHelper helper = ServiceRegistry.RequestService<IGlobalTaskHelper>();
                IDatabase isp = ServiceRegistry.RequestService<IDatabase>();
                lock (_syncObject)
                {
                    if (isp != null)
                    {
                        JArray gpsCache = isp.GetAllJson(_settings.BatchFile);
                        if (gpsCache != null && gpsCache.Any())
                        {
                            if (helper == null)
                                return;
                            helper.PropertyBag.UpdateBag(GpsCachePropertyName, gpsCache);
                        }                        
                    }
                }
			}
		}

        /// <summary>
        /// Set to true only when a position service was found and started; Stop sets it back to
        /// false.
        /// </summary>
        public bool IsRunning { get; private set; }

        public virtual void Start(GpsSettings settings)
        {
            // If no service is registered, Start does nothing else and the manager stays not
            // running.
            _positionService = ServiceRegistry.RequestService<IGpsPositionService>();

            if (_positionService != null)
            {
                _positionService.Settings = settings;
                _positionService.Start();

                IsRunning = true;
            }
        }

        public virtual void Stop()
		{
		    if (_positionService != null)
		    {
		        _positionService.Stop();
		        // Clearing the reference makes a repeated Stop skip the service.
		        _positionService = null;
		    }

		    IsRunning = false;

            var helper = ServiceRegistry.RequestService<IGlobalTaskHelper>();
            IDatabase isp = ServiceRegistry.RequestService<IDatabase>();

            lock (_syncObject)
            {
                // Sends positions still cached below the batch size; if the send fails they stay
                // in the bag and in the store.
                JArray gpsCache = helper?.PropertyBag[GpsCachePropertyName] as JArray;
                if (gpsCache != null && gpsCache.Any())
                {
                    SendCurrentPositions(gpsCache, isp);
                }
            }
        }

	    /// <summary>
	    /// Null fixes are ignored. _lastPosition is set after saving, so it holds the newest fix
	    /// even when sending failed.
	    /// </summary>
	    public void UpdatePosition(GpsPosition position)
        {
           if (position == null)
                return;

	        SavePosition(position);
            _lastPosition = position;
        }

        private void SavePosition(GpsPosition position)
		{
			lock (_syncObject)
			{

                var helper = ServiceRegistry.RequestService<IGlobalTaskHelper>();
                IDatabase isp = ServiceRegistry.RequestService<IDatabase>();


                // Creates and registers an empty cache on first use. With no helper registered,
                // each call gets a fresh local array, so fixes do not accumulate across calls.
                JArray gpsCache = helper?.PropertyBag[GpsCachePropertyName] as JArray;
                if (gpsCache == null)
                {
                    gpsCache = new JArray();
                    helper?.PropertyBag.UpdateBag(GpsCachePropertyName, gpsCache);
                }

			    JToken positionObj = position.AsJToken();
				// A position that serialises to null is dropped without being cached.
				if (positionObj == null)
					return;

				gpsCache.Add(positionObj);

				// Each fix is also stored on its own, keyed by GpsPositionId, so the batch remains
				// after a restart until a successful send deletes it.
				if (!string.IsNullOrEmpty(_settings.BatchFile))
				{
				    isp.SaveJson(new PersistenceInfo { EntityName = _settings.BatchFile, IdProperty = "GpsPositionId" }, positionObj);
				}

				// E.g. with BatchSize 20, the twentieth cached fix triggers a send; if it fails,
				// the cache keeps growing and every later fix retries with the whole array.
				if (gpsCache.Count >= _settings.BatchSize)
				{
					SendCurrentPositions(gpsCache, isp);
				}
			}
		}

		private void SendCurrentPositions(JArray gpsCache, IDatabase isp)
		{
            bool result = false;
            // Sends a deep copy, which keeps the cached tokens separate from the outgoing message
            // until a successful send clears them.
            JArray cache = (JArray)gpsCache.DeepClone();
            // With no Url configured, result stays false, so positions keep accumulating in the
            // cache and the store.
            if (!string.IsNullOrEmpty(_settings.Url))
            {
                result = SendPositions(cache);
            }

            if (result)
            {
                gpsCache.Clear();
                if (isp != null && !string.IsNullOrEmpty(_settings.BatchFile))
                {
                    isp.DeleteAll(new PersistenceInfo { EntityName = _settings.BatchFile, IdProperty = "GpsPositionId" });
                }
            }
        }

		/// <summary>
		/// With GpsTransform set, each position is rebuilt as a new object holding one property per
		/// transform entry, in list order; an entry whose operation yields null is left out, e.g.
		/// ("lat", op) reading 51.5 gives {"lat":51.5}.
		/// </summary>
		private bool SendPositions(JArray gpsCache)
		{
			if (_settings.GpsTransform != null)
			{
			    // One default evaluation context serves every operation in the batch.
			    EvaluationContext context = EvaluationContext.Default();
				JArray newGpsCache = new JArray();

				foreach (JToken position in gpsCache)
				{
					JObject newPosition = new JObject();

					foreach (Tuple<string, IJsonPropertyOperation> item in _settings.GpsTransform)
					{
						object newValue = item.Item2.GetProperty(position, context);

						if (newValue != null)
						{
							newPosition.Add(item.Item1, JToken.FromObject(newValue));
						}
					}

					newGpsCache.Add(newPosition);
				}

				return Send(newGpsCache);
			}

			return Send(gpsCache);
		}

        /// <summary>
        /// Returns false without sending when no server API is registered or it has no user name
        /// yet, which leaves the positions cached for a later try.
        /// </summary>
        private bool Send(JArray cache)
        {
            IServerApi api = ServiceRegistry.RequestService<IServerApi>();
            if (api == null)
                return false;

            if (string.IsNullOrEmpty(api.UserName))
            {
                ServiceRegistry.RequestInstance<ILoggingHandler>()?.LogMessage(LoggingLevel.Information, "don't send GPS positions yet. There is no username.");

                return false;
            }

            // With GpsMessagePropertyName "positions" the body becomes {"positions":[...]};
            // otherwise the bare array is posted.
            if (!string.IsNullOrEmpty(_settings.GpsMessagePropertyName))
            {
                JObject wrapperObj = new JObject()
                {
                    {_settings.GpsMessagePropertyName, cache}
                };

                return api.SendMessage(wrapperObj, _settings.Url, CommsMessageType.Post, PoisonMessageHandlingOptions.UseQueue);
            }

            return api.SendMessage(cache, _settings.Url, CommsMessageType.Post, PoisonMessageHandlingOptions.UseQueue);
        }
    }
}
