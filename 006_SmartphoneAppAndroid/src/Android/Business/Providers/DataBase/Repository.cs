using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Providers {
    /// <summary>
    /// The outgoing messages of the application's comms queue, the store <see cref="DatabaseCreator"/> opens beside the
    /// application database.
    /// </summary>
    public static class Repository {
        public static IEnumerable<T> GetAll<T>() where T : CommsMessage {
            var queue = ServiceRegistry.RequestService<CommsQueueManager>();
            return queue?.GetItems().OfType<T>().ToList() ?? new List<T>();
        }

        public static void DeleteAll<T>() where T : CommsMessage {
            var queue = ServiceRegistry.RequestService<CommsQueueManager>();
            if (queue == null) {
                return;
            }

            foreach (var message in GetAll<T>()) {
                queue.DeleteItem(message);
            }
        }
    }
}
