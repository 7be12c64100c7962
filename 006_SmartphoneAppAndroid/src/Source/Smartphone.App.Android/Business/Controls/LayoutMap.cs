/*
 * Shows a Google map for a form control, pinned at a latitude/longitude read from a JSON object in
 * the view model's property bag or in the host object. LayoutMap builds a CustomMapView, or reuses
 * one held in an IViewCache on the context. CreateLocation copies the coordinates into the view
 * and starts the map with OnCreate and GetMapAsync. The OnMapReady callback then stores the
 * GoogleMap, places a single marker and moves the camera. Later property changes reach
 * CreateLocation through Update, which calls OnMapReady again directly once the map exists. When
 * no exact height is imposed, the view sets its height as a fraction of its width.
 */
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Com.Google.Maps.Android.UI;
using Java.Interop;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    /// <summary>
    /// MapView that serves as its own map-ready callback, holding the coordinates to show and the
    /// height ratio used when measuring.
    /// </summary>
    public class CustomMapView : MapView, IOnMapReadyCallback
    {
        public float Latitude { get; set; }
        public float Longitude { get; set; }
        /// <summary>
        /// Height as a fraction of the measured width; zero or a negative value falls back to 0.4
        /// in OnMeasure.
        /// </summary>
        public double HeightFraction { get; set; }
        /// <summary>
        /// Assigned by OnMapReady and null until then; CreateLocation checks it to choose between
        /// redrawing and initialising the map.
        /// </summary>
        public GoogleMap MapCurrent { get; set; }

        /// <summary>
        /// Only the GoogleMapOptions constructor assigns this; with any other constructor
        /// SetMapLocation returns without touching the map.
        /// </summary>
        private Context _context;

        protected CustomMapView(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public CustomMapView(Context context) : base(context) { }
        public CustomMapView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CustomMapView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        public CustomMapView(Context context, GoogleMapOptions options) : base(context, options)
        {
            _context = context;
        }
        /// <summary>
        /// Uses the parent's measurement when the height is exact or no width was measured on an
        /// earlier pass. Otherwise height = measured width × HeightFraction, e.g. a width of 1000
        /// px with HeightFraction 0 uses 0.4 and gives 400 px.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Exactly ||
                MeasuredWidth <= 0)
            {
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);      //MATCH_PARENT
                return;
            }
            //we are given a widthMeasureSpec so we need to manually compute a size and set it
            int computedHeight = (int)(MeasuredWidth * (HeightFraction > 0 ? HeightFraction : 0.4));
            SetMeasuredDimension(MeasuredWidth, computedHeight);
        }
        /// <summary>
        /// Turns on my-location when permitted, draws the marker and camera, sets the normal map
        /// type and resumes the view. CreateLocation also calls this directly to redraw after
        /// coordinates change.
        /// </summary>
        public void OnMapReady(GoogleMap googleMap)
        {
            MapsInitializer.Initialize(Application.Context);
            MapCurrent = googleMap;
            SetMapLocation();
            MapCurrent.MapType = GoogleMap.MapTypeNormal;
            OnResume();
        }

        /// <summary>
        /// Does nothing until both the map and the context are available.
        /// </summary>
        private void SetMapLocation()
        {
            if (MapCurrent == null || _context == null)
            {
                return;
            }

            // The my-location layer is on only when fine location permission is granted, and off
            // otherwise.
            MapCurrent.MyLocationEnabled = ContextCompat.CheckSelfPermission(_context, global::Android.Manifest.Permission.AccessFineLocation) == global::Android.Content.PM.Permission.Granted;

            global::Com.Google.Maps.Android.UI.IconGenerator iconGenerator = new global::Com.Google.Maps.Android.UI.IconGenerator(_context);
            iconGenerator.SetStyle(global::Com.Google.Maps.Android.UI.IconGenerator.StyleRed);

            // A coordinate of exactly zero on either axis counts as unset, so no marker or camera
            // move happens; e.g. (0, 12.5) leaves the map as it was.
            if (Latitude != 0 && Longitude != 0)
            {
                LatLng location = new LatLng(Latitude, Longitude);
                // Clearing first leaves a single marker when this runs again after an update.
                MapCurrent.Clear();
                MapCurrent.AddMarker(new MarkerOptions().SetPosition(location));

                // Zoom level 16 centred on the marker position.
                var cameraPosition = CameraUpdateFactory.NewLatLngZoom(new LatLng(Latitude, Longitude), 16);
                MapCurrent.MoveCamera(cameraPosition);
            }
        }
    }

    /// <summary>
    /// Form control wrapper that hosts a CustomMapView bound to a location object in the form data.
    /// </summary>
    public class LayoutMap : SimpleLayoutWrapper<LayoutMapDefinition, CustomMapView>
    {
        private string _metaDataProperty;
        /// <summary>
        /// Fixed view id assigned to every map view this class builds.
        /// </summary>
        private const int MapViewId = 83785;
        private CustomMapView _mapView;
        public CustomMapView MapViewMain => _mapView;
        public string MetaDataProperty => _metaDataProperty;

        public LayoutMap(LayoutMapDefinition control, GravityFlags parentGravity) : base(control, parentGravity, 0) { }
        /// <summary>
        /// Reuses the cached map view for this control id when the context is an enabled
        /// IViewCache; a reused view keeps its earlier coordinates and is not re-initialised here.
        /// Otherwise it builds a new view and, if a location object is found, loads its coordinates
        /// and starts the map. A newly built view is then added to the cache.
        /// </summary>
        protected override CustomMapView CreateView(Context c)
        {
            var control = Control;
            var viewModel = ViewModel;
            _metaDataProperty = control.MetadataProperty;
            object controlId = ControlIdObject;
            IViewCache cache = null;
            if (controlId != null &&
                c is IViewCache viewCache &&
                viewCache.Enabled)
            {
                cache = viewCache;
            }
            var cachedMapView = cache?.Get(controlId) as CachedViews;
            if (cachedMapView == null)
            {
                if (control != null)
                {
                    // Full width and zero height with weight 1, so a LinearLayout parent gives the
                    // height through the weight.
                    LinearLayout.LayoutParams pLayout = new LinearLayout.LayoutParams(-1, 0, 1f);
                    int margin = c.ConvertToPixels(10);
                    pLayout.SetMargins(margin, margin, margin, margin);
                    _mapView =
                        new CustomMapView(c, new GoogleMapOptions())
                        {
                            LayoutParameters = pLayout,
                            Tag = control.ControlName,
                            ContentDescription = control.ControlName,
                            Id = MapViewId,
                            HeightFraction = control.HeightFraction ?? 0
                        };
                    // The view model's property bag is checked first; the host object is used only
                    // when the bag entry is missing or is not a JSON object.
                    if (!string.IsNullOrEmpty(control.MetadataProperty) &&
                        viewModel.PropertyBag[control.MetadataProperty] is JObject gpsObject)
                    {
                        CreateLocation(gpsObject);
                    }
                    else if (HostObject?[control.MetadataProperty] is JObject locationObject)
                    {
                        CreateLocation(locationObject);
                    }
                }
            }
            else
            {
                _mapView = cachedMapView.MapViewMain;
            }
            // Only a newly built view reaches here without a cache entry, so each control id is
            // added to the cache once.
            if (cachedMapView == null && cache != null)
            {
                cachedMapView = new CachedViews();
                cachedMapView.MapViewMain = _mapView;
                cache.Add(controlId, cachedMapView);
            }

            return _mapView;
        }

        /// <summary>
        /// Non-null values are cast to JObject; a value of any other type becomes null and
        /// CreateLocation ignores it.
        /// </summary>
        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModelDoNotCapture)
        {
            RunEventHandlerSafely(() =>
            {
                if (e.PropertyValue != null)
                {
                    CreateLocation(e.PropertyValue as JObject);
                }
            });
        }

        /// <summary>
        /// Copies the Latitude and Longitude tokens into the view when both parse as floats, e.g.
        /// {"Latitude":"51.5","Longitude":"-0.12"} sets 51.5 and -0.12. Unparseable values keep the
        /// previous coordinates but still trigger the redraw or initialisation.
        /// </summary>
        private void CreateLocation(JObject gpsObject)
        {
            if (gpsObject == null)
            {
                return;
            }
            var latObject = gpsObject.SelectToken("Latitude");
            var lonObject = gpsObject.SelectToken("Longitude");
            if (latObject != null && lonObject != null &&
                float.TryParse(latObject.ToString(), out float latitude) &&
                float.TryParse(lonObject.ToString(), out float longitude))
            {
                _mapView.Latitude = latitude;
                _mapView.Longitude = longitude;
            }
            if (_mapView?.MapCurrent != null)
            {
                _mapView.OnMapReady(_mapView.MapCurrent);
                return;
            }
            InitialiseMap();
        }

        private class CachedViews
        {
            public CustomMapView MapViewMain;
        }

        /// <summary>
        /// OnCreate with no saved state, then GetMapAsync with the view as callback, leads to
        /// OnMapReady once the map has loaded.
        /// </summary>
        public void InitialiseMap()
        {
            if (_mapView != null)
            {
                _mapView.OnCreate(null);
                _mapView.GetMapAsync(_mapView);

                // On API levels up to M, the map's first child FrameLayout gets wrap-content width
                // and an explicit height of (screen width − 20 px) × HeightFraction (0.4 when
                // unset), e.g. 1080 px gives 1060 × 0.4 = 424 px.
                if ((int)Build.VERSION.SdkInt <= (int)BuildVersionCodes.M)
                {
                    if (_mapView.GetChildAt(0) is FrameLayout parent)
                    {
                        var width = (int)((Application.Context.Resources.DisplayMetrics.WidthPixels - 20) * ((Control.HeightFraction ?? 0) > 0 ? Control.HeightFraction ?? 0 : 0.4));
                        parent.LayoutParameters = new FrameLayout.LayoutParams(-2, width);
                    }
                }
            }
        }
    }
}
