/*
 * Packages a key, coordinates, a detail and a pin type into a JSON payload and raises it as a GPS
 * position change event on the context's current process.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
	public class RaiseGpsChangeEventHandler : DynamicFormActionHandler
	{
		public IPropertyGenerator KeyNamePropertyGenerator { get; set; }
		public IPropertyGenerator LatitudePropertyGenerator { get; set; }
		public IPropertyGenerator LongitudePropertyGenerator { get; set; }
		public IPropertyGenerator DetailPropertyGenerator { get; set; }

		public PinFlag PinType { get; set; }

		public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			IProcess process = context.CurrentProcess as IProcess;

			// Without a current process of type IProcess, no event is raised and the chain halts.
			if (process == null)
				return Task.FromResult(new HandlerResult(HandlerResults.Halt));

			ProcessEventArgs args = new ProcessEventArgs();
			args.EventType = ProcessEventType.GpsPositionChange;

			object key = context.GetValue(KeyNamePropertyGenerator);
			object latitude = context.GetValue(LatitudePropertyGenerator);
			object longitude = context.GetValue(LongitudePropertyGenerator);
			object details = context.GetValue(DetailPropertyGenerator);

			JObject data = new JObject();
			// A null generated value is stored as a null field, so the payload always carries the
			// Key, Latitude, Longitude, Detail and PinType fields.
			data["Key"] = key == null ? null : JToken.FromObject(key);
			data["Latitude"] = latitude == null ? null : JToken.FromObject(latitude);
			data["Longitude"] = longitude == null ? null : JToken.FromObject(longitude);
			data["Detail"] = details == null ? null : JToken.FromObject(details);
			// PinType comes from the handler's own configuration rather than from the context, and
			// is always written.
			data["PinType"] = JToken.FromObject(this.PinType);

			args.Data = data;

			process.RaiseProcessEvent(args);

			return Task.FromResult(new HandlerResult(HandlerResults.Continue));
		}
	}
}
