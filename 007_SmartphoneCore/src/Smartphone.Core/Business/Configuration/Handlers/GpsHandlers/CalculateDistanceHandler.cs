/*
 * Asks the directions API for a route between two points held in the evaluation context, then
 * stores the first route's distance text, duration text and duration in seconds in the bag. Handle
 * reads and parses the four coordinates and builds the query URL, adding the optional travel
 * parameters through AddParameter. It sends the request with the registered HTTP client and picks
 * the values out of the JSON reply. The handler always returns Continue, whether or not anything
 * was found or stored.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GpsHandlers
{
	public class CalculateDistanceHandler : DynamicFormActionHandler
	{
		public string OriginLatitude { get; set; }
		public string OriginLongitude { get; set; }
		public string DestinationLatitude { get; set; }
		public string DestinationLongitude { get; set; }
		public string ResultProperty { get; set; }

		public string DurationResultProperty { get; set; }

		public string DurationSecondsResultProperty { get; set; }

		public string TravelModeProperty { get; set; }
		public string TransitModeProperty { get; set; }
		public string TransitPreferenceProperty { get; set; }

		public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			var svc = ServiceRegistry.RequestService<IClientProvider>();
			// A registered IClientProvider supplies the client; without one, a new HttpClient is
			// created for this call.
			var client = svc != null ? svc.GetClient() : new HttpClient();
			var originLat = context.GetProperty(OriginLatitude, ContextSource)?.ToString();
			var originLong = context.GetProperty(OriginLongitude, ContextSource)?.ToString();
			var destLat = context.GetProperty(DestinationLatitude, ContextSource)?.ToString();
			var destLong = context.GetProperty(DestinationLongitude, ContextSource)?.ToString();
			double oLat, oLong, dLat, dLong;
			// All four values must parse as doubles, or no request is made and nothing is stored.
			// Parsing uses the current culture, but the URL below writes the numbers back with the
			// invariant culture, so the decimal separator is always a dot. Example: 51.5, -0.12,
			// 48.85 and 2.35 give origin=51.5,-0.12&destination=48.85,2.35.
			if(double.TryParse(originLat, out oLat) 
				&& double.TryParse(originLong, out oLong) 
				&& double.TryParse(destLat, out dLat) 
				&& double.TryParse(destLong, out dLong))
			{
				// Fetch google API key
				var cmgr = ServiceRegistry.RequestService<IConfigurationManager>();
				var apiKey = cmgr.GoogleApiKey;
				var channel = cmgr.GoogleApiChannel;
				// Query google 
				var request = $"{cmgr.GoogleApiUrl.TrimEnd('/')}/maps/api/directions/json?origin={oLat.ToString(CultureInfo.InvariantCulture)},{oLong.ToString(CultureInfo.InvariantCulture)}&destination={dLat.ToString(CultureInfo.InvariantCulture)},{dLong.ToString(CultureInfo.InvariantCulture)}";
				// Each optional parameter is appended only when its property name is set and the
				// context holds a non-null value for it.
				request = AddParameter(request, TravelModeProperty, "mode", context);
				request = AddParameter(request, TransitModeProperty, "transit_mode", context);
				request = AddParameter(request, TransitPreferenceProperty, "transit_routing_preference", context);
				// Key and channel come from configuration and are added only when non-empty.
				if (!string.IsNullOrEmpty(apiKey)) request += $"&key={apiKey}";
				if (!string.IsNullOrEmpty(channel)) request += $"&channel={channel}";
				var response = await client.GetAsync(request);
				// Parse response to get distance, duration
				if (response != null)
				{
				    var jResponse = (await response.Content.ReadAsStringAsync()).ParseJsonIgnoreLineInfo();
				    // Both start empty, so when a path finds nothing, or the reply does not parse,
				    // an empty string is still stored. Null marks a lookup that threw and
				    // suppresses storing that value.
				    string result = string.Empty, duration = string.Empty;
				    if (jResponse != null)
				    {
				        try
				        {
				            var jToken = jResponse.SelectToken("$.routes[0].legs[0].distance.text");
				            if (jToken != null) result = jToken.ToString();
				        }
				        catch
				        {
				            result = null;
				        }
				        try
				        {
				            var jToken = jResponse.SelectToken("$.routes[0].legs[0].duration.text");
				            if (jToken != null) duration = jToken.ToString();

				            var seconds = 0;
				            var jsec = jResponse.SelectToken("$.routes[0].legs[0].duration.value");
				            // The seconds value is stored only when it parses as an int and a
				            // target property is named. It is written at once, before the two text
				            // results below.
				            if (jsec != null && int.TryParse(jsec.ToString(), out seconds) && !string.IsNullOrEmpty(DurationSecondsResultProperty))
				            {
				                context.UpdateBag(UpdateSource, DurationSecondsResultProperty, seconds);
				            }
				        }
				        catch
				        {
				            duration = null;
				        }
				    }
				    // Store in content bag
				    if(result != null && !string.IsNullOrEmpty(ResultProperty))
					    context.UpdateBag(UpdateSource, ResultProperty, result);
				    if(duration != null && !string.IsNullOrEmpty(DurationResultProperty))
						context.UpdateBag(UpdateSource, DurationResultProperty, duration);
				}
			}
			return new HandlerResult(HandlerResults.Continue);
		}

		/// <summary>
		/// Returns the URL with "&amp;paramName=value" appended, using the property's ToString.
		/// With an empty property name or a null value, the URL comes back unchanged.
		/// </summary>
		private string AddParameter(string url, string propName, string paramName, EvaluationContext context)
		{
			if (!string.IsNullOrEmpty(propName))
			{
				var prop = context.GetProperty(propName, ContextSource);
				if (prop != null)
				{
					string val = prop.ToString();
					url += "&" + paramName + "=" + val;
				}
			}
			return url;
		}
	}
}
