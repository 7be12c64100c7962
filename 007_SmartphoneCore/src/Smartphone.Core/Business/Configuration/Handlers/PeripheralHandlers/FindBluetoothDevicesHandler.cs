/*
 * Runs Bluetooth discovery and gathers each reported device, serialized to JSON, into an array
 * property. Devices whose Address is already listed are skipped.
 */
using System;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Validators;
using System.Linq;
using Smartphone.Core.Device.Scanning.Bluetooth;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
	public class FindBluetoothDevicesHandler : DynamicFormActionHandler
	{
		public string PropertyName { get; set; }

		public async override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			IBluetoothProvider btp = ServiceRegistry.RequestService<IBluetoothProvider>();
			if (btp != null)
			{
				await btp.FindDevices((device) =>
				{
					// The array is re-read from the context on each callback, so earlier additions
					// are seen. A missing or non-array value starts a new array.
					JArray jevs = context.GetProperty(PropertyName, ContextSource) as JArray ?? new JArray();
					// The Address match ignores case, so addresses differing only in letter case
					// count as one device. On an empty array All is true, so the first device is
					// always added.
					if(jevs.All(ei => !string.Equals(ei.Value<string>("Address"), device.Address, StringComparison.CurrentCultureIgnoreCase)))
					{
						jevs.Add(JObject.FromObject(device));
						context.UpdateBag(UpdateSource, PropertyName, jevs, false, true);
					}
				});
			}

			return new HandlerResult(HandlerResults.Continue);
		}
	}
}
