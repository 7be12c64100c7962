/*
 * Static entry point that forwards trace calls to whichever ITracingProvider the service registry
 * returns, and does nothing when that request yields null. Initialize and Stop only flip the
 * IsEnabled flag; the forwarding methods never read it, so any gating on IsEnabled is up to the
 * caller. TraceActionInfo reduces a form or process action to the short detail string passed to
 * providers as the action name.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers;

namespace Smartphone.Core.Framework.Tracing
{
	public static class Tracing
	{
		private static bool _isInitialized;

		public static void Initialize()
		{
			_isInitialized = true;
		}

		public static void Stop()
		{
			_isInitialized = false;
		}

		public static bool IsEnabled => _isInitialized;

		public static void Debug(string info, string arg1Name, object arg1, string arg2Name, object arg2)
		{
			// The provider is requested on every call rather than cached here.
			var provider = ServiceRegistry.RequestService<ITracingProvider>();
			provider?.Debug(info, arg1Name, arg1, arg2Name, arg2);
		}

		public static void Track(IDynamicFormActionHandler handler)
		{
			ServiceRegistry.RequestService<ITracingProvider>()?.Track(handler);
		}

		public static void Track(IProcessActionHandler handler)
		{
			ServiceRegistry.RequestService<ITracingProvider>()?.Track(handler);
		}

		public static void Write(TraceLevel level, SourceOperation operation, TraceActionInfo action, JObject diagnostics, string messageFormat, params object[] args)
		{
			// Entries with a null or empty format string are dropped before any provider lookup.
			if (string.IsNullOrEmpty(messageFormat))
				return;

			var actionName = string.Empty;
			// A null action leaves the action name empty.
			if (action != null)
				actionName = action.Detail;

			var provider = ServiceRegistry.RequestService<ITracingProvider>();
			provider?.Write(level, operation, diagnostics, messageFormat, actionName, args);
		}

	}

	public class TraceActionInfo
	{
		public string Detail { get; private set; }

		public TraceActionInfo(DynamicFormAction action)
		{
			// Precedence is custom name, then type plus identifier, then type alone. For example,
			// an action of type T with identifier "save" and no custom name gives "T save".
			if (!string.IsNullOrEmpty(action.CustomActionName))
			{
				Detail = $"Custom action {action.CustomActionName}";
			}
			else if (!string.IsNullOrEmpty(action.Identifier))
			{
				Detail = $"{action.ActionType} {action.Identifier}";
			}
			else
			{
				Detail = action.ActionType.ToString();
			}
		}

		public TraceActionInfo(ProcessAction processAction)
		{
			// Process actions contribute only their action type.
			Detail = processAction.ActionType.ToString();
		}
	}
}
