/*
 * Chooses which barcode scanner implementation becomes current, trying Evsanix first, then ZXing,
 * then falling back to the device default. The choice is logged when a logger is registered. It
 * reports success on every path, including when the required services are missing.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
	public class DetermineCurrentScannerHandler : SharedActionHandler
	{
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
			ILoggingHandler loggingHandler = ServiceRegistry.RequestService<ILoggingHandler>();
			IScannerLogic scannerLogic = ServiceRegistry.RequestService<IScannerLogic>();
			IConfigurationManager configuration = ServiceRegistry.RequestService<IConfigurationManager>();

			// Without scanner logic or configuration no scanner is set, and whatever was current
			// before stays current.
			if(scannerLogic == null || configuration == null)
			{
				return Task.FromResult(true);
			}

			// Evsanix needs all four of these: a non-rugged device, a valid scanner type, settings
			// present, and those settings enabled for the current platform. ZXing, in the next
			// branch, needs settings present, a valid type and enabled settings, with no platform
			// or rugged check.
			if(!scannerLogic.IsRugged && scannerLogic.IsScannerTypeValid(ScannerType.Evsanix) && configuration.EvsanixSettings != null && configuration.EvsanixSettings.IsEnabled(scannerLogic.Platform))
			{
				if(loggingHandler != null)
				{
					loggingHandler.LogMessage(LoggingLevel.Information, $"Evsanix scanner selected");
				}

				scannerLogic.SetCurrentScanner(ScannerType.Evsanix);
			}
			else if (configuration.ZXingSettings != null && scannerLogic.IsScannerTypeValid(ScannerType.ZXing) && configuration.ZXingSettings.IsEnabled())
			{
				if (loggingHandler != null)
				{
					loggingHandler.LogMessage(LoggingLevel.Information, $"ZXing scanner selected");
				}

				scannerLogic.SetCurrentScanner(ScannerType.ZXing);
			}
			else
			{
				if (loggingHandler != null)
				{
					loggingHandler.LogMessage(LoggingLevel.Information, $"Default device scanner selected");
				}

				scannerLogic.SetCurrentScanner(ScannerType.Default);
			}

			return Task.FromResult(true);
        }
	}
}
