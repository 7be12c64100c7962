// Stand-in for Android.Locations (Mono.Android): the location service fed with fixes by the host runner, Location, and a Geocoder over the runner's address book.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;

namespace Android.Locations
{
    public partial class Location : Java.Lang.Object, Android.OS.IParcelable
    {
        public int DescribeContents() => 0;

        /// <summary>Bundles and intents keep parcelables by reference here, so nothing is flattened.</summary>
        public void WriteToParcel(Android.OS.Parcel dest, Android.OS.ParcelableWriteFlags flags)
        {
        }

        private float _accuracy;
        private double _altitude;
        private float _bearing;
        private float _speed;

        public Location(string provider)
        {
            Provider = provider;
        }

        public Location(Location l)
        {
            Provider = l.Provider;
            Latitude = l.Latitude;
            Longitude = l.Longitude;
            Time = l.Time;
            _accuracy = l._accuracy;
            _altitude = l._altitude;
            _bearing = l._bearing;
            _speed = l._speed;
            HasAccuracy = l.HasAccuracy;
            HasAltitude = l.HasAltitude;
            HasBearing = l.HasBearing;
            HasSpeed = l.HasSpeed;
        }

        protected Location(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual string Provider { get; set; }

        public virtual double Latitude { get; set; }

        public virtual double Longitude { get; set; }

        /// <summary>Milliseconds since the Unix epoch.</summary>
        public virtual long Time { get; set; }

        public virtual bool HasAccuracy { get; private set; }

        public virtual bool HasAltitude { get; private set; }

        public virtual bool HasBearing { get; private set; }

        public virtual bool HasSpeed { get; private set; }

        public virtual float Accuracy
        {
            get => _accuracy;
            set
            {
                _accuracy = value;
                HasAccuracy = true;
            }
        }

        public virtual double Altitude
        {
            get => _altitude;
            set
            {
                _altitude = value;
                HasAltitude = true;
            }
        }

        public virtual float Bearing
        {
            get => _bearing;
            set
            {
                _bearing = value;
                HasBearing = true;
            }
        }

        public virtual float Speed
        {
            get => _speed;
            set
            {
                _speed = value;
                HasSpeed = true;
            }
        }

        public override string ToString() => $"Location[{Provider} {Latitude:0.######},{Longitude:0.######}]";
    }

    public partial class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";
        public const string KeyLocationChanged = "location";

        private static readonly object Sync = new object();
        private static readonly Dictionary<PendingIntent, string> Requests = new Dictionary<PendingIntent, string>();
        private static readonly HashSet<string> Disabled = new HashSet<string>();
        private static Location _lastFix;

        internal LocationManager()
        {
        }

        protected LocationManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The device's location service, for Context.GetSystemService(LocationService).</summary>
        internal static LocationManager Default { get; } = new LocationManager();

        /// <summary>Host input: the device gets a fix. It becomes the last known location, and the pending intents registered for updates are returned for the runner to send with the fix as the KeyLocationChanged extra.</summary>
        public static IList<PendingIntent> PushLocation(Location fix)
        {
            lock (Sync)
            {
                _lastFix = fix;
                return Requests.Where(r => r.Value == fix.Provider || r.Value == PassiveProvider).Select(r => r.Key).ToList();
            }
        }

        /// <summary>Host input: the person switches a location provider on or off in the device settings.</summary>
        public static void SetProviderEnabled(string provider, bool enabled)
        {
            lock (Sync)
            {
                if (enabled)
                {
                    Disabled.Remove(provider);
                }
                else
                {
                    Disabled.Add(provider);
                }
            }
        }

        public virtual bool IsLocationEnabled
        {
            get
            {
                lock (Sync)
                {
                    return !Disabled.Contains(GpsProvider) || !Disabled.Contains(NetworkProvider);
                }
            }
        }

        public virtual bool IsProviderEnabled(string provider)
        {
            lock (Sync)
            {
                return !Disabled.Contains(provider);
            }
        }

        public virtual void RequestLocationUpdates(string provider, long minTime, float minDistance, PendingIntent intent)
        {
            lock (Sync)
            {
                Requests[intent] = provider;
            }
        }

        public virtual void RemoveUpdates(PendingIntent intent)
        {
            lock (Sync)
            {
                Requests.Remove(intent);
            }
        }

        public virtual Location GetLastKnownLocation(string provider)
        {
            lock (Sync)
            {
                return _lastFix != null && (_lastFix.Provider == provider || provider == PassiveProvider) && IsProviderEnabled(provider) ? new Location(_lastFix) : null;
            }
        }
    }

    public partial class Address : Java.Lang.Object
    {
        public Address(Java.Util.Locale locale)
        {
        }

        public virtual string AdminArea { get; set; }

        public virtual string CountryName { get; set; }

        public virtual double Latitude { get; set; }

        public virtual double Longitude { get; set; }

        public virtual string Locality { get; set; }

        public virtual string PostalCode { get; set; }

        public virtual string SubThoroughfare { get; set; }

        public virtual string Thoroughfare { get; set; }
    }

    public sealed partial class Geocoder : Java.Lang.Object
    {
        /// <summary>Host input: the places the geocoder knows.</summary>
        public static IList<Address> KnownAddresses { get; } = new List<Address>();

        public Geocoder(Android.Content.Context context)
        {
        }

        public Task<IList<Address>> GetFromLocationAsync(double latitude, double longitude, int maxResults)
        {
            IList<Address> found;
            lock (KnownAddresses)
            {
                found = KnownAddresses
                    .OrderBy(a => Math.Pow(a.Latitude - latitude, 2) + Math.Pow((a.Longitude - longitude) * Math.Cos(latitude * Math.PI / 180), 2))
                    .Take(maxResults)
                    .ToList();
            }

            return Task.FromResult(found);
        }

        public Task<IList<Address>> GetFromLocationNameAsync(string locationName, int maxResults)
        {
            IList<Address> found;
            lock (KnownAddresses)
            {
                found = KnownAddresses
                    .Select(a => (Address: a, Score: Named(locationName, a)))
                    .Where(m => m.Score > 0)
                    .OrderByDescending(m => m.Score)
                    .Take(maxResults)
                    .Select(m => m.Address)
                    .ToList();
            }

            return Task.FromResult(found);
        }

        /// <summary>How well the text names the place: its street (with its number) before its city, postcode, state and country; 0 when it names none.</summary>
        private static int Named(string text, Address a)
        {
            int street = Names(text, a.Thoroughfare) ? (Names(text, a.SubThoroughfare) ? 20 : 10) : 0;
            return street + new[] { a.Locality, a.PostalCode, a.AdminArea, a.CountryName }.Count(part => Names(text, part));
        }

        /// <summary>The part stands in the text as whole words (in any case).</summary>
        private static bool Names(string text, string part) =>
            !string.IsNullOrEmpty(part) && Regex.IsMatch(text, $@"(?<!\w){Regex.Escape(part)}(?!\w)", RegexOptions.IgnoreCase);
    }
}
