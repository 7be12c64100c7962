/*
 * Keeps a short first-in, first-out history of recently started handlers so diagnostics can show
 * which handlers ran, when, and what they returned. RegisterHandler appends an entry stamped with
 * the current UTC time. SetResult later attaches a result to the newest entry with the same
 * InstanceId. The remaining methods read the history back as one text block, as a single entry, or
 * as that handler's JSON diagnostics object.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Smartphone.Core.Framework.Logging
{
	/// <summary>
	/// Maintains a cache of the last < n > handler instances.
	/// </summary>
	public class DiagnosticsManager : IDiagnosticsManager
	{
		/// <summary>
		/// One history entry; HandlerResult keeps its default value until SetResult finds this
		/// entry.
		/// </summary>
		class HandlerInfo
		{
			public DateTimeOffset UtcDateTimeOffset { get; set; }

			public HandlerResults HandlerResult { get; set; }

			public IHandler Instance { get; set; }

			/// <summary>
			/// Formats the time with the invariant "T" pattern, such as "14:05:09", and appends the
			/// handler's Diagnostics on a new line when it is not empty. Any exception, such as
			/// from a null Instance, produces the fixed message instead.
			/// </summary>
			public override string ToString()
			{
				try
				{
					var info = $"Handler {Instance.GetType().Name} called at {UtcDateTimeOffset.ToString("T", CultureInfo.InvariantCulture)} returned {HandlerResult}";

					if (!string.IsNullOrEmpty(Instance.Diagnostics))
						info += Environment.NewLine + Instance.Diagnostics;

					return info;
				}
				catch (Exception)
				{
					return "Failed to get handler info";
				}
			}
		}

		/// <summary>
		/// Because the oldest entry is removed only when the count already exceeds STACK_SIZE, the
		/// queue grows to eleven entries. With 11 queued, the next registration dequeues one and
		/// enqueues one, so it stays at 11.
		/// </summary>
		private const int STACK_SIZE = 10;
		Queue<HandlerInfo> _handlers = new Queue<HandlerInfo>();

		/// <summary>
		/// It is static, so this single lock is shared by every DiagnosticsManager instance,
		/// although each instance has its own queue.
		/// </summary>
		static readonly object _syncObject = new object();

		public void RegisterHandler(IHandler latestHandler)
		{
			// Hidden handlers are never queued, so SetResult does nothing for them, and
			// CurrentHandler and Diagnostics return null.
			if (latestHandler.HideFromLogging)
				return;

			lock (_syncObject)
			{
				if (_handlers.Count > STACK_SIZE)
					_handlers.Dequeue();

				var info = new HandlerInfo { Instance = latestHandler, UtcDateTimeOffset = DateTimeOffset.UtcNow };
				_handlers.Enqueue(info);
			}
		}

		public void SetResult(IHandler instance, HandlerResults hr)
		{
			lock (_syncObject)
			{
				// LastOrDefault matches the newest entry when the same handler was registered more
				// than once.
				var info = _handlers.LastOrDefault(h => h.Instance.InstanceId == instance.InstanceId);
				if (info != null)
					info.HandlerResult = hr;
			}
		}

		public string GetDiagnosticInfo(IHandler instance)
		{
			try
			{
				// Entries are joined oldest first, and each one may span several lines.
				var handlerInfo = string.Join(Environment.NewLine, _handlers.Select(h => h.ToString()));

				return "Handler Stack:" + Environment.NewLine + handlerInfo;
			}
			catch (Exception)
			{
				return null;
			}
		}

		public string CurrentHandler(IHandler instance)
		{
			lock (_syncObject)
			{
				var info = _handlers.LastOrDefault(h => h.Instance.InstanceId == instance.InstanceId);
				if (info != null)
					return info.ToString();
			}

			return null;
		}

		public JObject Diagnostics(IHandler instance)
		{
			lock (_syncObject)
			{
				var info = _handlers.LastOrDefault(h => h.Instance.InstanceId == instance.InstanceId);
				if (info != null)
					return info.Instance.DiagnosticsObject;
			}

			return null;
		}
	}
}
