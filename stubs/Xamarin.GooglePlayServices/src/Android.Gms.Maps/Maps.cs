// Stand-in for Android.Gms.Maps and Android.Gms.Maps.Model (Xamarin.GooglePlayServices): a map that keeps its markers, camera and settings, the map fragment and view that hand it out, and the model types.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Runtime;
using Android.Util;

namespace Android.Gms.Maps
{
    public partial interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public sealed partial class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNormal = 1;

        private readonly List<Marker> _markers = new List<Marker>();
        private IOnInfoWindowClickListener _infoWindowClickListener;

        internal GoogleMap()
        {
        }

        public int MapType { get; set; } = MapTypeNormal;

        public bool MyLocationEnabled { get; set; }

        /// <summary>Where the camera looks, as the last MoveCamera left it.</summary>
        public CameraUpdate Camera { get; private set; }

        /// <summary>The markers on the map, for the host runner to show and tap.</summary>
        public IReadOnlyList<Marker> Markers => _markers;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(options);
            _markers.Add(marker);
            return marker;
        }

        public void Clear() => _markers.Clear();

        public void MoveCamera(CameraUpdate update) => Camera = update;

        public void SetOnInfoWindowClickListener(IOnInfoWindowClickListener listener) => _infoWindowClickListener = listener;

        /// <summary>Host input: the person taps the info window of a marker.</summary>
        public void TapInfoWindow(Marker marker) => _infoWindowClickListener?.OnInfoWindowClick(marker);

        public partial interface IOnInfoWindowClickListener : IJavaObject
        {
            void OnInfoWindowClick(Marker marker);
        }
    }

    public sealed partial class GoogleMapOptions : Java.Lang.Object, Android.OS.IParcelable
    {
        public int DescribeContents() => 0;

        /// <summary>Bundles and intents keep parcelables by reference here, so nothing is flattened.</summary>
        public void WriteToParcel(Android.OS.Parcel dest, Android.OS.ParcelableWriteFlags flags)
        {
        }

        public GoogleMapOptions()
        {
        }

        public bool ZoomControlsEnabled { get; private set; }

        public GoogleMapOptions InvokeZoomControlsEnabled(bool enabled)
        {
            ZoomControlsEnabled = enabled;
            return this;
        }
    }

    public partial class MapFragment : Android.App.Fragment
    {
        private readonly GoogleMap _map = new GoogleMap();

        public MapFragment()
        {
        }

        public virtual void GetMapAsync(IOnMapReadyCallback callback) => callback.OnMapReady(_map);

        /// <summary>The fragment's view is a map view showing its map.</summary>
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState) => new MapView(inflater.Context, _map);
    }

    public partial class MapView : Android.Widget.FrameLayout
    {
        private readonly GoogleMap _map = new GoogleMap();

        internal MapView(Context context, GoogleMap map) : base(context)
        {
            _map = map;
        }

        /// <summary>Host output: the map the view shows, for the runner to print and tap.</summary>
        public GoogleMap Map => _map;

        public MapView(Context context) : base(context)
        {
        }

        public MapView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MapView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public MapView(Context context, GoogleMapOptions options) : base(context)
        {
        }

        protected MapView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool IsCreated { get; private set; }

        public bool IsResumed { get; private set; }

        public virtual void GetMapAsync(IOnMapReadyCallback callback) => callback.OnMapReady(_map);

        public virtual void OnCreate(Android.OS.Bundle savedInstanceState) => IsCreated = true;

        public virtual void OnResume() => IsResumed = true;
    }

    public static partial class MapsInitializer
    {
        public static int Initialize(Context context) => Android.Gms.Common.ConnectionResult.Success;
    }

    /// <summary>A camera move: to a point at a zoom level, or to show bounds inside a padded area.</summary>
    public sealed partial class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(LatLng target, float zoom, LatLngBounds bounds)
        {
            Target = target;
            Zoom = zoom;
            Bounds = bounds;
        }

        public LatLng Target { get; }

        public float Zoom { get; }

        public LatLngBounds Bounds { get; }
    }

    public sealed partial class CameraUpdateFactory : Java.Lang.Object
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(latLng, zoom, null);

        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int width, int height, int padding) => new CameraUpdate(bounds.Center, float.NaN, bounds);
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed partial class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = Math.Max(-90, Math.Min(90, latitude));
            Longitude = longitude >= -180 && longitude < 180 ? longitude : ((longitude - 180) % 360 + 360) % 360 - 180;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override string ToString() => $"lat/lng: ({Latitude},{Longitude})";
    }

    public sealed partial class LatLngBounds : Java.Lang.Object
    {
        private LatLngBounds(LatLng southwest, LatLng northeast)
        {
            Southwest = southwest;
            Northeast = northeast;
        }

        public LatLng Southwest { get; }

        public LatLng Northeast { get; }

        public LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);

        public sealed partial class Builder : Java.Lang.Object
        {
            private readonly List<LatLng> _points = new List<LatLng>();

            public Builder()
            {
            }

            public Builder Include(LatLng point)
            {
                _points.Add(point);
                return this;
            }

            public LatLngBounds Build()
            {
                if (_points.Count == 0)
                {
                    throw new InvalidOperationException("no included points");
                }

                return new LatLngBounds(
                    new LatLng(_points.Min(p => p.Latitude), _points.Min(p => p.Longitude)),
                    new LatLng(_points.Max(p => p.Latitude), _points.Max(p => p.Longitude)));
            }
        }
    }

    public sealed partial class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(Android.Graphics.Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Android.Graphics.Bitmap Bitmap { get; }
    }

    public sealed partial class BitmapDescriptorFactory : Java.Lang.Object
    {
        public static BitmapDescriptor FromBitmap(Android.Graphics.Bitmap image) => new BitmapDescriptor(image);
    }

    public sealed partial class MarkerOptions : Java.Lang.Object
    {
        public MarkerOptions()
        {
        }

        public LatLng Position { get; private set; }

        public string Title { get; private set; }

        public string Snippet { get; private set; }

        public BitmapDescriptor Icon { get; private set; }

        public MarkerOptions SetPosition(LatLng latlng)
        {
            Position = latlng;
            return this;
        }

        public MarkerOptions SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public MarkerOptions SetSnippet(string snippet)
        {
            Snippet = snippet;
            return this;
        }

        public MarkerOptions SetIcon(BitmapDescriptor iconDescriptor)
        {
            Icon = iconDescriptor;
            return this;
        }
    }

    public sealed partial class Marker : Java.Lang.Object
    {
        internal Marker(MarkerOptions options)
        {
            Position = options.Position;
            Title = options.Title;
            Snippet = options.Snippet;
            Icon = options.Icon;
        }

        public LatLng Position { get; set; }

        public string Title { get; set; }

        public string Snippet { get; set; }

        public BitmapDescriptor Icon { get; }
    }
}
