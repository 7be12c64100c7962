// Stand-in for the phone's location, motion and NFC hardware, its map data and its speech recognizer as far as a person uses them: a position fix, a change of motion, an address the geocoder knows, a tag held to the phone, words said to the recognizer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Locations;
using Android.Nfc;

namespace AndroidHost
{
    public sealed partial class Host
    {
        /// <summary>The activity kinds a person can be doing, by the word the motion command takes.</summary>
        private static readonly Dictionary<string, int> Motions = new Dictionary<string, int>
        {
            ["still"] = DetectedActivity.Still,
            ["walking"] = DetectedActivity.Walking,
            ["foot"] = DetectedActivity.OnFoot,
            ["running"] = DetectedActivity.Running,
            ["bicycle"] = DetectedActivity.OnBicycle,
            ["vehicle"] = DetectedActivity.InVehicle,
        };

        /// <summary>The tag last held to the phone; it keeps what the app wrote on it.</summary>
        private Tag _tag;

        private int _tagsMade;

        /// <summary>gps LATITUDE LONGITUDE: the device gets a fix; the location manager and the fused provider hand it to the pending intents the app registered.</summary>
        private string Gps(string rest)
        {
            var numbers = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (numbers.Length != 2 || !double.TryParse(numbers[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude)
                || !double.TryParse(numbers[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude))
            {
                return "gps takes a latitude and a longitude (gps 51.5034 -0.1276)";
            }
            var fix = new Location(LocationManager.GpsProvider) { Latitude = latitude, Longitude = longitude, Accuracy = 5, Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
            foreach (var pending in LocationManager.PushLocation(fix))
            {
                pending.Send(Application.Context, 0, new Intent().PutExtra(LocationManager.KeyLocationChanged, fix));
            }
            foreach (var pending in FusedLocationProviderClient.PushLocation(fix))
            {
                pending.Key.Send(Application.Context, 0, pending.Value);
            }
            return null;
        }

        /// <summary>motion KIND [stop]: the person starts (or stops) being still, walking, running, cycling or in a vehicle; activity recognition reports the transition.</summary>
        private string Motion(string rest)
        {
            var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || !Motions.TryGetValue(words[0].ToLowerInvariant(), out int kind))
            {
                return "motion takes one of " + string.Join(", ", Motions.Keys) + " (then stop for its end)";
            }
            int transition = words.Length > 1 && words[1] == "stop" ? ActivityTransition.ActivityTransitionExit : ActivityTransition.ActivityTransitionEnter;
            foreach (var pending in ActivityRecognitionClient.PushTransition(kind, transition))
            {
                pending.Key.Send(Application.Context, 0, pending.Value);
            }
            return null;
        }

        /// <summary>address LATITUDE LONGITUDE NUMBER, STREET, CITY, STATE, POSTCODE, COUNTRY: a place the phone's geocoder knows from now on.</summary>
        private static string Address(string rest)
        {
            var words = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var parts = words.Length == 3 ? words[2].Split(',').Select(p => p.Trim()).ToArray() : new string[0];
            if (parts.Length != 6 || !double.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude)
                || !double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude))
            {
                return "address takes a latitude, a longitude and: number, street, city, state, postcode, country";
            }
            lock (Geocoder.KnownAddresses)
            {
                Geocoder.KnownAddresses.Add(new Address(Java.Util.Locale.Default)
                {
                    Latitude = latitude, Longitude = longitude, SubThoroughfare = parts[0], Thoroughfare = parts[1],
                    Locality = parts[2], AdminArea = parts[3], PostalCode = parts[4], CountryName = parts[5],
                });
            }
            return null;
        }

        /// <summary>
        /// nfc [blank | TEXT]: a tag held to the phone: the one held last (a blank one the first time), a new blank one, or a new
        /// one holding TEXT. Android hands it to the activity that has foreground dispatch on, through its pending intent.
        /// </summary>
        private string Nfc(string rest)
        {
            if (_tag == null || rest.Length > 0)
            {
                var id = BitConverter.GetBytes(++_tagsMade);
                _tag = rest.Length == 0 || rest == "blank"
                    ? new Tag(id, null, "android.nfc.tech.NdefFormatable")
                    : new Tag(id, new NdefMessage(new[] { new NdefRecord(NdefRecord.TnfWellKnown, System.Text.Encoding.ASCII.GetBytes("text/plain"), new byte[0], System.Text.Encoding.ASCII.GetBytes(rest)) }), "android.nfc.tech.Ndef");
            }
            var dispatch = NfcAdapter.DispatchIntent;
            if (dispatch == null)
            {
                return "no app waits for a tag: the phone does nothing with it";
            }
            var found = new Intent(_tag.Message == null ? NfcAdapter.ActionTagDiscovered : NfcAdapter.ActionNdefDiscovered).PutExtra(NfcAdapter.ExtraTag, _tag);
            if (_tag.Message != null)
            {
                found.PutExtra(NfcAdapter.ExtraNdefMessages, new Android.OS.IParcelable[] { _tag.Message });
            }
            dispatch.Send(Application.Context, 0, found);
            return null;
        }

        /// <summary>say WORDS: the open speech recognizer hears them and answers the app's request with them (RecognizerIntent.ExtraResults).</summary>
        private string Say(string words)
        {
            if (Waiting == null || ResolveActivity(Waiting.Intent).ClassName != "speech recognizer")
            {
                return "the speech recognizer is not open";
            }
            Answer(Result.Ok, new Intent().PutStringArrayListExtra(Android.Speech.RecognizerIntent.ExtraResults, new List<string> { words }));
            return null;
        }
    }
}
