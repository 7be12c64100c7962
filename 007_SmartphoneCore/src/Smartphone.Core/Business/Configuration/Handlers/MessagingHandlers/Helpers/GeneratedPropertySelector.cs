/*
 * Supplies the same kinds of generated values as GeneratedPropertyGenerator, but as JSON tokens
 * for use inside list selections. Each value becomes a JToken through Newtonsoft's implicit
 * conversions. A PropertyType outside the switch gives null.
 */
using System;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.SAL;
using Smartphone.Core.Framework;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class GeneratedPropertySelector : IPropertySelector
	{
		public string MessagePropertyName { get; set; }
		public string PropertyName { get; set; }
		public GeneratedPropertyType PropertyType { get;  set; }

		public JToken GetProperty(EvaluationContext context)
		{
			switch (this.PropertyType)
			{
				case GeneratedPropertyType.DateTime:
					return DateTime.UtcNow;
				case GeneratedPropertyType.LocalTime:
					return DateTime.Now;
				case GeneratedPropertyType.LocalDate:
					return DateTime.Now.Date;
				case GeneratedPropertyType.DateTimeOffset:
					return DateTimeOffset.Now;
				case GeneratedPropertyType.Guid:
					// Guid becomes a GUID-typed token, while StringGuid gives a string token, so
					// the two serialize differently.
					return Guid.NewGuid();
				case GeneratedPropertyType.StringGuid:
					return Guid.NewGuid().ToString();
				case GeneratedPropertyType.GpsPosition:
					{
						var gps = ServiceRegistry.RequestService<IGpsPositionService>();

						// A missing GPS service returns null; otherwise GpsConverter turns the
						// position into the token.
						if (gps == null)
						{
							return null;
						}

						return GpsConverter.AsJToken(gps.Position);
					}
				case GeneratedPropertyType.Latitude:
					{
						var gps = ServiceRegistry.RequestService<IGpsPositionService>();
						return gps?.Position?.Latitude;
					}
				case GeneratedPropertyType.Longitude:
					{
						var gps = ServiceRegistry.RequestService<IGpsPositionService>();
						return gps?.Position?.Longitude;
					}
				case GeneratedPropertyType.CurrentTicks:
					// The long tick count becomes an integer token.
					return DateTime.UtcNow.Ticks;
				case GeneratedPropertyType.DateTimeMidnight:
					return DateTime.Today;
				case GeneratedPropertyType.DateTimeOffsetMidnight:
					return new DateTimeOffset(DateTime.Today);
			}
			return null;
		}
	}
}
