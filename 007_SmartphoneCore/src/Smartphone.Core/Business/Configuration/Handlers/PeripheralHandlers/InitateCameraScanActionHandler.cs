/*
 * Runs a camera barcode scan and feeds the result into the form's process. Once camera permission
 * is confirmed, the navigator scans using the optional custom barcode types and validator. A
 * non-null barcode is stored in DestinationProperty, its GS1 application identifiers are copied
 * into mapped properties, and a BarcodeScanned event is raised on the current process. A denied
 * permission halts the chain, and a non-Continue result from that event is passed back.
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
	public class InitateCameraScanActionHandler : DynamicFormActionHandler
	{
		public string DestinationProperty { get; set; }
		public List<string> CustomBarcodeTypes { get; set; }
		public IValidator? BarcodeValidator { get; set; }
		/// <summary>
		/// Each pair maps a GS1 application identifier (Item1) to the property name (Item2) that
		/// receives its value. Identifiers that are absent from the scanned barcode are skipped.
		/// </summary>
		public List<Tuple<string, string>> AIMapping { get; set; }

		public async override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			IFormNavigator fn = ServiceRegistry.RequestService<IFormNavigator>();
			if (fn != null)
			{
				if(!await HasCameraPermission())
				{
					return new HandlerResult(HandlerResults.Halt);
				}

				string barcode = await fn.ScanBarcode(CustomBarcodeTypes, BarcodeValidator);

				if(LogAreaHelper.ShouldLog(LogAreas.Barcoding))
				{
					ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Information, $"Barcoding: Camera scanner captured barcode: {barcode}");
				}

				// A null barcode skips storing, mapping and the event, and the handler returns
				// Continue.
				if (barcode != null)
				{
					if (!string.IsNullOrEmpty(DestinationProperty))
					{
						context.UpdateBag(UpdateSource, DestinationProperty, barcode);
					}

					BarcodeData data = new BarcodeData(barcode);
					data.ScanType = ScanType.Scanned;

					if (data.IsGS1Barcode && AIMapping != null)
					{
						foreach(var t in AIMapping)
						{
							if(data.GS1AIs.TryGetValue(t.Item1, out var value))
							{
								context.UpdateBag(UpdateSource, t.Item2, value);
							}
						}
					}

					// Process on the current process, not the parent process even if we let it resolve
					HandlerResult result = await context.CurrentProcess.ProcessEvent(new DynamicFormAction() { ActionType = ActionType.BarcodeScanned, Data = data });
					if (result.Result != HandlerResults.Continue)
					{
						return result;
					}
				}
			}
			return new HandlerResult(HandlerResults.Continue);
		}

		/// <summary>
		/// Returns true when no permission provider is registered; otherwise it returns the
		/// provider's answer to a camera permission request.
		/// </summary>
		public async static Task<bool> HasCameraPermission()
		{
			IPermissionProvider permissionProvider = ServiceRegistry.RequestService<IPermissionProvider>();
			if (permissionProvider != null)
			{
				bool hasPermission = await permissionProvider.AssertPermission(PermissionCode.Camera, true);
				if (!hasPermission)
				{
					return false;
				}
			}

			return true;
		}
	}
}
