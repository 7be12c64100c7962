/*
 * Plays the configured sound through the registered sound manager, passing the PlayOnRemoteDevice
 * flag through, and always lets the action chain continue. Nothing plays if no sound manager is
 * registered.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
	public class PlaySoundHandler : DynamicFormActionHandler
	{
		public SoundType SoundType { get; set; }
		public bool PlayOnRemoteDevice { get; set; }

		public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			ISoundManager soundManager = ServiceRegistry.RequestService<ISoundManager>();
			if (soundManager != null)
				soundManager.PlaySound(SoundType, PlayOnRemoteDevice);

			return Task.FromResult(new HandlerResult(HandlerResults.Continue));
		}
	}
}
