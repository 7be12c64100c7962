/*
 * Reads a numeric value through a JSON property operation, as the geofence handlers do to get
 * latitude, longitude and radius.
 */
using System;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.GpsHandlers
{
	public static class GeofenceDistanceHelper
	{
		/// <summary>
		/// Returns 0 whenever the value is null, cannot be converted, or is neither a JToken nor a
		/// string; callers treat 0 as missing.
		/// </summary>
		public static double GetDoubleValue(this IJsonPropertyOperation po, JToken obj, EvaluationContext context,
			EvaluationContextSource? source)
		{
		    var val = po.GetProperty(obj, context);
		    if (val != null)
		    {
		        if (val is JToken)
		        {
                    try
                    {
                        return ((JToken) val).Value<double>();
                    }
                    catch (Exception) { }
		        }
		        else if(val is string)
                {
                    try
                    {
                        // Strings are tried in the invariant culture first, then in the current
                        // culture. Example: "51,5" fails the invariant Float parse. It becomes
                        // 51.5 only where the current culture uses a comma as the decimal
                        // separator; otherwise the result is 0.
                        return double.Parse((string) val, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        if (double.TryParse((string) val, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out var d))
                            return d;
                    }
                }
		    }
            return 0;
		}
	}
}
