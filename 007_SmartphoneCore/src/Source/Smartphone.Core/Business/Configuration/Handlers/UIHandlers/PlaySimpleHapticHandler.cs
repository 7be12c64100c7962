/*
 * Plays haptic feedback through the registered haptic provider, gated by an optional condition.
 * The simple and double handlers share Style and Condition through inheritance. The two complex
 * handlers choose iOS or Android detail by the device platform. Each returns false only when the
 * condition evaluates false, and returns true otherwise, even when no provider is registered.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
	public class PlaySimpleHapticHandler : SharedActionHandler
	{
		public HapticFeedbackStyle Style { get; set; }
		public ICondition Condition { get; set; }

		protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
		{
			// The condition is evaluated with no extra item and with the handler's context source.
			// When it fails, no haptic is played.
			if (Condition != null && !context.Evaluate(Condition, null, ContextSource))
				return System.Threading.Tasks.Task.FromResult(false);

			ServiceRegistry.RequestService<IHapticProvider>()?.PlaySimpleHaptic(this.Style);

			return System.Threading.Tasks.Task.FromResult(true);
		}

	}

	/// <summary>
	/// Inherits Style and Condition and differs only in asking the provider for a double haptic.
	/// </summary>
	public class PlayDoubleHapticHandler : PlaySimpleHapticHandler
	{
		protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
		{
			if (Condition != null && !context.Evaluate(Condition, null, ContextSource))
				return System.Threading.Tasks.Task.FromResult(false);

			ServiceRegistry.RequestService<IHapticProvider>()?.PlayDoubleHaptic(this.Style);

			return System.Threading.Tasks.Task.FromResult(true);
		}
	}

	public class PlayComplexHapticHandler : SharedActionHandler
	{
		public iOSHapticDetail iOSDetail { get; set; }
		public AndroidHapticDetail AndroidDetail { get; set; }
		public ICondition Condition { get; set; }

		protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
		{
			if (Condition != null && !context.Evaluate(Condition, null, ContextSource))
				return System.Threading.Tasks.Task.FromResult(false);

			IHapticProvider hapticProvider = ServiceRegistry.RequestService<IHapticProvider>();
			string platform = ServiceRegistry.RequestService<IDeviceInfoService>().Platform;
			// Platform is compared with the exact string "iPhone", and any other value takes the
			// Android branch. The single configured detail is wrapped in a one-element list.
			if (platform == "iPhone")
                hapticProvider?.PlayComplexHaptic(new List<iOSHapticDetail>() { iOSDetail });
            else
				hapticProvider?.PlayComplexHaptic(new List<AndroidHapticDetail>() { AndroidDetail });


			return System.Threading.Tasks.Task.FromResult(true);
		}
	}

	public class PlayComplexHapticsHandler : SharedActionHandler
	{
		public List<iOSHapticDetail> iOSDetails { get; set; }
		public List<AndroidHapticDetail> AndroidDetails { get; set; }
		public ICondition Condition { get; set; }

		protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
		{
			if (Condition != null && !context.Evaluate(Condition, null, ContextSource))
				return System.Threading.Tasks.Task.FromResult(false);

			IHapticProvider hapticProvider = ServiceRegistry.RequestService<IHapticProvider>();
			string platform = ServiceRegistry.RequestService<IDeviceInfoService>().Platform;
			// The configured lists are passed directly to the provider, with no filtering.
			if (platform == "iPhone")
				hapticProvider?.PlayComplexHaptic(this.iOSDetails);
			else
				hapticProvider?.PlayComplexHaptic(this.AndroidDetails);


			return System.Threading.Tasks.Task.FromResult(true);
		}
	}
}
