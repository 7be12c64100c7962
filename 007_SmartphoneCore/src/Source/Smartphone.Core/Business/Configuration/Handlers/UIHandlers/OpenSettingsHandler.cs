/*
 * Asks the registered form navigator to open settings, passing the OpenAppSettings flag through,
 * and always lets the action chain continue. Nothing happens if no navigator is registered.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
	public class OpenSettingsHandler : DynamicFormActionHandler
	{
		public bool OpenAppSettings { get; set; }

		public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			IFormNavigator navigator = ServiceRegistry.RequestService<IFormNavigator>();
			if (navigator != null)
				navigator.OpenSettings(OpenAppSettings);

			return Task.FromResult(new HandlerResult(HandlerResults.Continue));
		}
	}
}
