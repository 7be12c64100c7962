/*
 * Wraps Android's Geocoder for lookups in both directions: from coordinates to a short place text
 * or to address objects, and from address text to coordinates. Each call asks for at most one
 * result and returns null when the geocoder gives none.
 */
using Android.App;
using Android.Locations;
using Android.OS;
using Android.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using Smartphone.Core.Device.Gps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Application = Android.App.Application;

namespace Smartphone.App.Android.Business.Providers
{
    class ReverseGeocoder : IReverseGeocodeService
    {
        /// <summary>
        /// Returns the locality, admin area and postal code of the first match, joined by spaces; a
        /// missing part leaves an empty gap.
        /// </summary>
        public async Task<string> ReverseGeocodePosition(double latitude, double longitude)
        {
            Geocoder geoCoder = new Geocoder(Application.Context);
            IList<Address> addresses = await geoCoder.GetFromLocationAsync(latitude, longitude, 1);
            if (addresses != null && addresses.Any())
            {
                return $"{addresses.First().Locality} {addresses.First().AdminArea} {addresses.First().PostalCode}";
            }
            return null;
        }

        /// <summary>
        /// Returns the latitude, then the longitude, of the first match for the text.
        /// </summary>
        public async Task<Tuple<double, double>> GeocodeAddress(string address)
        {
            var geoCoder = new Geocoder(Application.Context);
            IList<Address> addresses = await geoCoder.GetFromLocationNameAsync(address, 1);
            if (addresses != null && addresses.Any())
            {
                return new Tuple<double, double>(addresses.First().Latitude, addresses.First().Longitude);
            }
            return null;
        }

        public async Task<JArray> ReverseGeocodeAddress(double latitude, double longitude, bool fetchAll = false)
        {
            var geoCoder = new Geocoder(Application.Context);
            // With a maximum of one result, the list holds at most one address, so both branches
            // below return a one-element array.
            IList<Address> addresses = await geoCoder.GetFromLocationAsync(latitude, longitude, 1);
            if (addresses != null && addresses.Any())
            {
                if (fetchAll)
                {
                    return new JArray(addresses.Select(a => ConvertToAddress(a)));
                }
                else
                {
                    return new JArray(ConvertToAddress(addresses.First()));
                }
            }
            return null;
        }

        /// <summary>
        /// Maps an Android Address to JSON with Line1, City, Country, StateOrProvince and Postcode.
        /// Line1 is the street number and street joined by a space, and null parts become empty
        /// text.
        /// </summary>
        private JObject ConvertToAddress(Address place)
        {
            return new JObject() {
                {"Line1", place.SubThoroughfare + " " + place.Thoroughfare },
                {"City", place.Locality },
                {"Country", place.CountryName },
                {"StateOrProvince", place.AdminArea },
                {"Postcode", place.PostalCode }
            };
        }
    }
}
