/*
 * Runs a set of action handlers without a page, in the background, through a SandboxProcess.
 * Initialize builds the process from the global handlers (if IncludeGlobalHandlers is set) and
 * ExtraHandlers, and seeds its property bag. Execute then registers a SandboxContext snapshot and
 * runs MainHandlers on a background task. It follows them with SuccessHandlers or FailedHandlers,
 * unregisters the sandbox, tells SandboxManager it is done and sets Complete. Initialize, or
 * Execute(SandboxContext), must supply Process before the parameterless Execute uses it.
 */
using Smartphone.Core.Business;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.Profiler;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration
{
	public class SandboxContext
	{
		public string Name { get; set; }
		public SandboxProcess Process { get; set; }
	}

	public class SandboxExecutor
	{
		public string Name { get; set; }
		public SandboxProcess Process { get; set; }
		public List<IDynamicFormActionHandler> MainHandlers { get; set; }
		public List<IDynamicFormActionHandler> SuccessHandlers { get; set; }
		public List<IDynamicFormActionHandler> FailedHandlers { get; set; }
		public List<IDynamicFormActionHandler> ExtraHandlers { get; set; }
		/// <summary>
		/// Read only inside Initialize, so it has to be set before Initialize is called to have any
		/// effect.
		/// </summary>
		public bool IncludeGlobalHandlers { get; set; }
		public ManualResetEvent Complete { get; set; }

		/// <summary>
		/// Each property generator is evaluated once against the caller's context here, and the
		/// result is stored in the new process's property bag. Later changes in the caller's
		/// context are not seen by the sandbox.
		/// </summary>
		public void Initialize(EvaluationContext context, string name,  List<Tuple<string,IPropertyGenerator>> properties, bool signalCompletion=false)
		{
			var list = new List<IDynamicFormActionHandler>();
			if(IncludeGlobalHandlers)
			{
				var cm = ServiceRegistry.RequestService<IConfigurationManager>();
				var tmp = cm?.GlobalHandlers;
				if (tmp != null) { list.AddRange(tmp); }
			}
			if (ExtraHandlers != null) { list.AddRange(ExtraHandlers); }
			Name=name;
			Process = new SandboxProcess(list);
			if (properties != null)
			{
				foreach(var prop in properties)
				{
					Process.PropertyBag.AddOriginalProperty(prop.Item1, context.GetValue(prop.Item2), false);
				}
			}
			// Without this flag Complete stays null unless StartCompletionWait is called, and the
			// background task then signals nothing.
			if (signalCompletion)
			{
				Complete = new ManualResetEvent(false);
			}
		}

		/// <summary>
		/// Creates the event only if there is none, so an event already made by Initialize is kept.
		/// It must run before Execute for the task's Set to be observable.
		/// </summary>
		public void StartCompletionWait()
		{
			if(Complete == null)
			{
				Complete = new ManualResetEvent(false);
			}
		}

		public SandboxContext GetContext()
		{
			return new SandboxContext()
			{
				Name = Name,
				Process = Process
			};
		}

		/// <summary>
		/// Takes over another executor's name and process, so the handlers act on that process's
		/// property bag.
		/// </summary>
		public void Execute(SandboxContext context)
		{
			Name = context.Name;
			Process = context.Process;
			Execute();
		}

		public void Execute()
		{ 
			ServiceRegistry.RequestService<IDynamicFormViewModelShared>().RegisterSandbox(GetContext());
			// Fire and forget: Execute returns before any handler runs, and Complete is the only
			// way shown to wait for the end.
			Task.Run(async () =>
			{
				bool success = true;
				if (MainHandlers != null)
				{
					var result = await Process.RunHandlers(MainHandlers, new DynamicFormAction(ActionType.PostLoad), null);
					// Any result other than Continue counts as failure, e.g. Halt or Branch routes
					// to FailedHandlers. With no MainHandlers, success stays true.
					success = result.Result == HandlerResults.Continue;
				}
				if (success && SuccessHandlers != null)
				{
					await Process.RunHandlers(SuccessHandlers, new DynamicFormAction(ActionType.PostLoad), null);
				}
				else if(!success && FailedHandlers != null)
				{
					await Process.RunHandlers(FailedHandlers, new DynamicFormAction(ActionType.PostLoad), null);
				}
				// Unregistration is keyed by Name, which must still match the name registered at
				// the start of Execute.
				ServiceRegistry.RequestService<IDynamicFormViewModelShared>().UnregisterSandbox(Name);
				ServiceRegistry.RequestService<SandboxManager>().CompleteSandboxTask(Name);
				Complete?.Set();
			});
		}
	}

}
