/*
 * Follows the same volume-capture flow as the plain volume handler, but passes a list of preset
 * volume options to the form navigator. Volume and VolumeOption are plain data holders, one for
 * measured dimensions and one for selectable preset sizes.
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
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Validators;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
	public class CaptureVolumeFromListActionHandler : DynamicFormActionHandler
	{
		public string DestinationProperty { get; set; }

		/// <summary>
		/// Preset sizes offered to the navigator; may be left null in configuration.
		/// </summary>
		public List<VolumeOption> VolumeOptions { get; set; }

		public async override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			IFormNavigator fn = ServiceRegistry.RequestService<IFormNavigator>();
			if (fn != null)
			{
				if (ServiceRegistry.RequestService<IPermissionProvider>() != null)
				{
					bool hasPermission = await ServiceRegistry.RequestService<IPermissionProvider>().AssertPermission(PermissionCode.Camera, true);
					if (!hasPermission)
					{
						return new HandlerResult(HandlerResults.Halt);
					}
				}

				// A null option list is swapped for an empty one, so the navigator always receives
				// a list rather than null.
				JObject vol = JObject.FromObject(await fn.GetVolume((VolumeOptions == null) ? (new List<VolumeOption>()) : (VolumeOptions)));

				if (!string.IsNullOrEmpty(DestinationProperty) && vol != null)
				{
					context.UpdateBag(UpdateSource, DestinationProperty, vol);
				}
			}
			return new HandlerResult(HandlerResults.Continue);
		}
	}

	/// <summary>
	/// Holds measured dimensions and a name; TotalVolume is a separately stored value and is not
	/// computed from Depth, Height and Width here.
	/// </summary>
	public class Volume
	{
		public double Depth { get; set; }

		public double Height { get; set; }

		public double Width { get; set; }

		public double TotalVolume { get; set; }

		public string Name { get; set; }
	}

	/// <summary>
	/// A named preset size described by Length, Width and Height.
	/// </summary>
	public class VolumeOption
	{
		public double Length { get; set; }

		public double Width { get; set; }

		public double Height { get; set; }

		public string Name { get; set; }
	}
}
