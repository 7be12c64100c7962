/*
 * Runs the shared view model's form validation with the configured messages, title and sound, and
 * halts the action chain when validation fails. If no view model is registered, validation is
 * skipped and the chain continues.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
	public class NextValidationHandler : DynamicFormActionHandler, IMessageBox
	{
		public List<DynamicControlMessage> ErrorMessages { get; set; }
		public VectorTitle VectorTitle { get; set; }
		public SoundType? SoundType { get; set; }

		public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			IDynamicFormViewModelShared viewModel = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
			if (viewModel != null)
			{
				// SoundType may be null and is passed through unchanged.
				if (!await viewModel.ValidateForm(ErrorMessages, VectorTitle, SoundType))
					return new HandlerResult(HandlerResults.Halt);
			}

			return new HandlerResult(HandlerResults.Continue);
		}
	}
}
