/*
 * Tracks which configured user notifications are currently active, re-checks their conditions on
 * demand, and raises OnNotificationChange. To evaluate a notification, its load handlers run
 * against a fresh default evaluation context, then its condition is evaluated in that same
 * context. A true result keeps or adds the notification, and a false result drops it. The evaluate
 * methods raise the event only when the set flips between empty and non-empty, while the clear
 * methods raise it directly. GetNotificationList refreshes generated text and then serializes the
 * active set to JSON. The set is a plain list with no locking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.DynamicForms;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;

namespace Smartphone.Core.Framework
{
	/// <summary>
	/// Configuration record. GetNotificationList overwrites Text with the value produced from
	/// TextGenerator when that value is not null.
	/// </summary>
	public class UserNotification
	{
		public string Name { get; set; }
		public int Priority { get; set; }
		public ICondition Condition { get; set; }
		public string Text { get; set; }
		public IPropertyGenerator TextGenerator { get; set; }

		public List<IDynamicFormActionHandler> LoadNotificationHandlers { get; set; }
	}

	public class UserNotificationManager
	{
		public event EventHandler OnNotificationChange;

		private List<UserNotification> _currentNotificationSet = new List<UserNotification>();

		public async Task EvaluateNotification(string name)
		{
			// Only a change between empty and non-empty fires the event. For example, adding a
			// second notification to a set of one leaves NotificationsActive true, so no event is
			// raised.
			var existing = NotificationsActive;

			var existingNotification = _currentNotificationSet.FirstOrDefault(t => t.Name == name);
			if (existingNotification != null)
			{
				// Notification is currently in the active set, re-evaluate
				var result = await ProcessNotification(existingNotification);
				if (!result)
				{
					// the condition no longer matches, so remove the notification
					_currentNotificationSet.Remove(existingNotification);
				}
			}
			else
			{
				// New notification so check the configuration
				var cm = ServiceRegistry.RequestService<Smartphone.Core.Business.Configuration.IConfigurationManager>();
				// Unknown names are ignored, and a configured notification is added only if its
				// condition holds right now.
				var notification = cm.UserNotifications.FirstOrDefault(un => un.Name == name);
				if (notification != null)
				{
					// if this evaluates to false, we skip it, otherwise we add it to our current set
					var result = await ProcessNotification(notification);
					// Nothing was added, so returning early skips the change check without missing
					// an event.
					if (!result)
						return;

					_currentNotificationSet.Add(notification);
				}
			}

			if (existing != NotificationsActive)
				OnNotificationChange?.Invoke(this, null);
		}

		public async Task EvaluateNotifications()
		{
			var existing = NotificationsActive;
			// Iterates over a copy so that removals inside the loop don't disturb the enumeration.
			foreach (var notification in _currentNotificationSet.ToList())
			{
				var result = await ProcessNotification(notification);
				if (!result)
					_currentNotificationSet.Remove(notification);
			}

			if (existing != NotificationsActive)
				OnNotificationChange?.Invoke(this, null);
		}

		private async Task<bool> ProcessNotification(UserNotification n)
		{
			// The same context is passed to every handler and then to the condition, so whatever
			// the handlers set in it is visible when the condition is evaluated.
			var context = EvaluationContext.Default();

			if (n.LoadNotificationHandlers != null && n.LoadNotificationHandlers.Any())
			{
				foreach (var lnh in n.LoadNotificationHandlers)
				{
					// Each handler receives a new Custom action as its trigger and is awaited
					// before the next one runs.
					await lnh.CallHandler(new DynamicFormAction(ActionType.Custom), context);
				}
			}

			if (!context.Evaluate(n.Condition))
				return false;

			return true;
		}

		public void ClearAllNotifications()
		{
			if (_currentNotificationSet.Any())
			{
				_currentNotificationSet.Clear();
				OnNotificationChange?.Invoke(this, null);
			}
		}

		public void ClearNotification(string name)
		{
			// Unlike ClearAllNotifications, this raises the event even when no notification
			// matched the name.
			_currentNotificationSet.RemoveAll(n => n.Name == name);
			OnNotificationChange?.Invoke(this, null);
		}

		public bool NotificationsActive => _currentNotificationSet.Any();

		/// <summary>
		/// The smallest Priority value wins, and an empty set gives 0; for example, priorities 3
		/// and 1 give 1.
		/// </summary>
		public int Priority => !_currentNotificationSet.Any() ? 0 : _currentNotificationSet.Min(n => n.Priority);

		public JArray GetNotificationList()
		{
			if (_currentNotificationSet.Any())
			{
				var context = EvaluationContext.Default();
				foreach (var c in _currentNotificationSet)
				{
					if (c.TextGenerator != null)
					{
						// Text is regenerated on every call, and a null value keeps the previous
						// Text.
						var value = context.GetValue(c.TextGenerator);
						if (value != null)
							c.Text = value.ToString();
					}
				}

				var resultArray = new JArray();
				// Newtonsoft's Add spreads an enumerable into separate elements, so each
				// notification becomes one JObject in the array.
				resultArray.Add(_currentNotificationSet.Select(JObject.FromObject));
				return resultArray;
			}

			return new JArray();
		}
	}
}
