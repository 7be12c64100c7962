/*
 * Builds a Geofence from a JSON source object by running the property operations in a
 * GeofenceLoadInfo against an EvaluationContext. GetDoubleValue reads latitude, longitude and
 * radius, converting a JSON token or a string to a double. It falls back to zero for anything
 * unreadable. A fence whose radius is zero, or which sits at exactly 0,0, is rejected as null.
 * Otherwise each named association loader adds its value to a JObject attached to the fence; with
 * no loaders, Association stays null.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Json;
using System;
using System.Collections.Generic;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Device.Geofencing
{
    public static class GeofenceLoader
    {
        public static Geofence GetGeofence(this JObject source, GeofenceLoadInfo converter, EvaluationContext context)
        {
            Geofence geofence = new Geofence()
            {
                Latitude = GetDoubleValue(converter.LatitudeLoader, source, context),
                Longitude = GetDoubleValue(converter.LongitudeLoader, source, context),
                Radius = GetDoubleValue(converter.RadiusLoader, source, context),
            };

            // Zero is also the unreadable value from GetDoubleValue, so a missing radius, or two
            // missing coordinates, yields null. Example: latitude 51.5, longitude 0, radius 0
            // gives null.
            if (geofence.Radius == 0 || (geofence.Latitude == 0 && geofence.Longitude == 0))
                return null;

            if (converter.AssociationLoaders != null)
            {
                JObject o = new JObject();

                foreach (var pairs in converter.AssociationLoaders)
                {
                    var value = pairs.Item2.GetProperty(source, context);

                    // Null values become explicit JSON nulls, so every configured key is present
                    // in the association.
                    o.Add(pairs.Item1, value == null ? JValue.CreateNull() : JToken.FromObject(value));
                }

                geofence.Association = o;
            } 

            return geofence;
        }

        static double GetDoubleValue(IJsonPropertyOperation po, JToken obj, EvaluationContext context)
        {
            object value = po.GetProperty(obj, context);

            if (null != value)
            {
                if (value is JToken)
                {
                    try
                    {
                        return ((JToken)value).Value<double>();
                    }
                    catch (Exception)
                    {
                        return 0;
                    }
                }

                // Strings are tried with the invariant culture first and then the current culture.
                // So "51.5" parses everywhere, while "51,5" parses only where a comma is the
                // decimal separator. Anything else, including other value types, gives 0.
                if (value is string)
                {
                    try
                    {
                        return double.Parse((string)value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        return double.TryParse((string)value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out var d) ? d : 0;
                    }
                }
            }

            return 0;
        }
    }

    public class GeofenceLoadInfo
    {
        public IJsonPropertyOperation LatitudeLoader { get; set; }

        public IJsonPropertyOperation LongitudeLoader { get; set; }

        public IJsonPropertyOperation RadiusLoader { get; set; }

        public List<Tuple<string, IJsonPropertyOperation>> AssociationLoaders { get; set; }
    }
}
