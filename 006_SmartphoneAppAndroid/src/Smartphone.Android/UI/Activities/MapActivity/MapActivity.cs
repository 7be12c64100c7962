/*
 * Shows one map point or a route of points on a map and lets a tapped pin's info window trigger a
 * configured form action. OnCreate reads the map options and points from the intent, subscribes to
 * the current process's events, then adds a map fragment or reuses an existing one and asks it for
 * the map. The fragment later calls OnMapReady, which draws the markers and moves the camera.
 * Tapping an info window queues an action for the shared view model. The activity closes when the
 * process raises its exit event.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;
using AndroidX.Core.Content;
using Com.Google.Maps.Android.UI;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Business.Tasks.Model;
using Smartphone.App.Android.Business.Util;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.UI.Activities.MapActivity
{
    [Activity]
    public class MapActivity : Activity, IOnMapReadyCallback, GoogleMap.IOnInfoWindowClickListener
    {
        /// <summary>
        /// Tag used to find the map fragment again, so a recreated activity reuses it and does not
        /// add a second map.
        /// </summary>
        private const string MapFragmentTag = "MapFragment";
        private NotifableMapFragment _fragment;
        private MapPointInfo[] _mapPoints;
        private MapOptions _mapOptions;
        /// <summary>
        /// Intent extra key that holds the MapOptions as a JSON string.
        /// </summary>
        public const string MAP_OPTIONS = "MAP_OPTIONS";
        private IDynamicFormViewModelShared _viewModel;

        public void OnMapReady(GoogleMap map)
        {
            if (_fragment == null)
            {
                return;
            }

            // A null map is treated as the map service being unavailable: the user gets a message
            // and the activity closes before any drawing.
            if (map == null)
            {
                ServiceRegistry
                    .RequestInstance<INotificationService>()
                    ?.ShowMessage(LocaleHelper.GetMessage(AppMessages.GooglePlayMissingMessage));
                Finish();
                return;
            }
            
            // The my-location layer is only turned on if fine location permission has already been
            // granted; no permission is requested here.
            map.MyLocationEnabled = ContextCompat.CheckSelfPermission(this,
                                        global::Android.Manifest.Permission.AccessFineLocation) == Permission.Granted;
            map.SetOnInfoWindowClickListener(this);
            double avgLat = 0, avgLong = 0;
            IconGenerator pinIconGenerator = new IconGenerator(this);
            pinIconGenerator.SetStyle(IconGenerator.StyleRed);
            LatLngBounds.Builder builder = new LatLngBounds.Builder();
            // With exactly one point the default pin is always used, even if PinText is set.
            bool singlePoint = _mapPoints.Length == 1;
            foreach (MapPointInfo point in _mapPoints)
            {
                LatLng mapPoint = new LatLng(point.Latitude, point.Longitude);
                // When Name is set it becomes the marker title and Subtitle the snippet; otherwise
                // Subtitle is the title and there is no snippet.
                if (!string.IsNullOrEmpty(point.Name))
                {
                    if (singlePoint || string.IsNullOrEmpty(point.PinText))
                    {
                        map.AddMarker(new MarkerOptions().SetTitle(point.Name).SetSnippet(point.Subtitle).SetPosition(mapPoint));
                    }
                    else
                    {
                        // PinText is drawn onto a red icon bitmap that replaces the default pin.
                        map.AddMarker(new MarkerOptions().SetTitle(point.Name).SetSnippet(point.Subtitle).SetPosition(mapPoint).SetIcon(
                            BitmapDescriptorFactory.FromBitmap(pinIconGenerator.MakeIcon(point.PinText))));
                    }
                }
                else
                {
                    if (singlePoint || string.IsNullOrEmpty(point.PinText))
                    {
                        map.AddMarker(new MarkerOptions().SetTitle(point.Subtitle).SetPosition(mapPoint));
                    }
                    else
                    {
                        map.AddMarker(new MarkerOptions().SetTitle(point.Subtitle).SetPosition(
                            mapPoint).SetIcon(BitmapDescriptorFactory.FromBitmap(pinIconGenerator.MakeIcon(point.PinText))));
                    }
                }

                // Every point is added to the bounds, whether or not it has a name or pin text.
                builder.Include(new LatLng(point.Latitude, point.Longitude));
                avgLat += point.Latitude;
                avgLong += point.Longitude;
            }
            
            // Zoom
            var zoomLevel = ServiceRegistry.RequestService<IConfigurationManager>()?.MapZoomLevel;
            var autoZoom = ServiceRegistry.RequestService<IConfigurationManager>()?.AutoZoom;
            LatLng currentPosition = null;
            // The device position only joins the bounds when no fixed zoom level is configured and
            // AutoZoom is true; a missing configuration manager leaves autoZoom null, which counts
            // as false.
            if (!zoomLevel.HasValue && (autoZoom ?? false))
            {
                var gpsService = ServiceRegistry.RequestService<IGpsPositionService>();
                if (gpsService?.Position != null)
                {
                    currentPosition = new LatLng(gpsService.Position.Latitude, gpsService.Position.Longitude);
                    builder.Include(currentPosition);
                }
            }

            // A single point with no device position is centred at the configured zoom, or 16 if
            // none is set; every other case fits the camera to the bounds.
            if ((_mapPoints.Count() == 1) && (currentPosition == null))
            {
                float zoom = zoomLevel.HasValue ? (float) zoomLevel : 16f;
                var cameraUpdate = CameraUpdateFactory.NewLatLngZoom(
                    new LatLng(_mapPoints[0].Latitude, _mapPoints[0].Longitude), zoom);
                map.MoveCamera(cameraUpdate);
            }
            else
            {
                const int padding = 10; // offset from edges of the map in percent
                var width = Resources.DisplayMetrics.WidthPixels;
                var height = Resources.DisplayMetrics.HeightPixels;
                // The padding is taken from the screen width and applied on every side; for
                // example, a width of 1080 px gives 108 px.
                var paddingInPixel = (int) ((width) * (padding / 100.0));
                var cameraUpdate = CameraUpdateFactory.NewLatLngBounds(builder.Build(), width, height, paddingInPixel);
                map.MoveCamera(cameraUpdate);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            OrientationHelper.SetOrientation(this);
            _viewModel = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            if (_viewModel?.CurrentProcess != null)
            {
                _viewModel.CurrentProcess.OnProcessEvent += CurrentProcess_OnProcessEvent;
            }
            Title = DynamicControlHelpers.CurrentLabel(AppMessages.MapActivityTitleLabel);
            // If the options extra is missing, empty or deserializes to null, a default MapOptions
            // is used, so _mapOptions is never null after this point.
            string mapOptions = Intent.GetStringExtra(MAP_OPTIONS);
            if (!string.IsNullOrEmpty(mapOptions))
            {
                _mapOptions = mapOptions.DeserializeJsonString<MapOptions>();
            }

            if (_mapOptions == null)
            {
                _mapOptions = new MapOptions();
            }
            // A single-point extra takes precedence over the route array.
            MapPointInfoParceable mapPosition = Intent.GetParcelableExtra("com.pelsaro.fluid.MapPosition") as MapPointInfoParceable;
            if (mapPosition?.MapPoint != null)
            {
                _mapPoints = new[] { mapPosition.MapPoint };
            }
            else
            {
                var parc = Intent.GetParcelableArrayExtra("com.pelsaro.fluid.MapRoute").OfType<MapPointInfoParceable>().ToArray();
                // An empty route closes the activity before any fragment is created.
                if (parc.Length == 0)
                {
                    Finish();
                    return;
                }
                _mapPoints = parc.Select(mp => mp.MapPoint).ToArray();
            }
            // Called before the fragment is added, because Android needs window features to be
            // requested before any content is added.
            RequestWindowFeature(WindowFeatures.NoTitle);
            _fragment = FragmentManager.FindFragmentByTag<NotifableMapFragment>(MapFragmentTag);
            if (_fragment == null)
            {
                var trans = FragmentManager.BeginTransaction();
                var options = new GoogleMapOptions()
                   .InvokeZoomControlsEnabled(true);
                _fragment = NotifableMapFragment.NewInstance(options);
                // The map fragment fills the window's root content view.
                trans.Add(global::Android.Resource.Id.Content, _fragment, MapFragmentTag);
                trans.Commit();
            }

            // The map arrives later through OnMapReady.
            _fragment.GetMapAsync(this);
        }

        /// <summary>
        /// On exit the handler unsubscribes itself, so the finished activity gets no more process
        /// events.
        /// </summary>
        private void CurrentProcess_OnProcessEvent(object sender, ProcessEventArgs e)
        {
            if (e.EventType == ProcessEventType.OnExit)
            {
                if (_viewModel?.CurrentProcess != null)
                {
                    _viewModel.CurrentProcess.OnProcessEvent -= CurrentProcess_OnProcessEvent;
                }
                Finish();
            }
        }

        public void OnInfoWindowClick(Marker marker)
        {
            // An action is only sent when there is a view model and a pin-select action identifier
            // is configured.
            if (_viewModel != null && !string.IsNullOrEmpty(_mapOptions.PinSelectActionIdentifier))
            {
                // The action runs on a thread-pool thread instead of the UI thread; its data
                // carries the marker title under the key "Data", which is the point's Name or, if
                // that is empty, its Subtitle.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    var action = new DynamicFormAction(_mapOptions.PinSelectAction)
                    {
                        Identifier = _mapOptions.PinSelectActionIdentifier,
                        Data = new JObject{{"Data", marker.Title}}
                    };
                    _viewModel.ProcessEvent(action);
                });
            }
        }
    }
}
