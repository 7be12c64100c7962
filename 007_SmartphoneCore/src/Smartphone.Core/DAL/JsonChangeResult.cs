/*
 * Holds counts of added, updated and deleted records and turns them into localized notification
 * messages. GetNotification lazily yields up to three messages, in add, update, delete order, one
 * for each positive count. Each message is formatted with the count as {0} and the entity name as
 * {1}.
 */
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;

namespace Smartphone.Core.DAL
{
    public class JsonChangeResult
    {
        public int Added { get; set; }
        public int Updated { get; set; }
        public int Deleted { get; set; }

        /// <summary>
        /// Negative counts count as nothing, both here and in GetNotification.
        /// </summary>
        public bool Any()
        {
            return Added > 0 || Updated > 0 || Deleted > 0;
        }
        public IEnumerable<DynamicControlMessage> GetNotification(string entityName)
        {
            if (Added > 0)
            {
                var message = LocaleHelper.GetMessage(SystemMessages.NotificationAddRecordsMessage, null);
                // The template text is replaced by its formatted form; for example, Added = 3 and
                // entity "Order" fill {0} with 3 and {1} with Order.
                message.Message = string.Format(message.Message, Added, entityName);
                yield return message;
            }
            if (Updated > 0)
            {
                var message = LocaleHelper.GetMessage(SystemMessages.NotificationUpdateRecordsMessage, null);
                message.Message = string.Format(message.Message, Updated, entityName);
                yield return message;
            }
            if (Deleted > 0)
            {
                var message = LocaleHelper.GetMessage(SystemMessages.NotificationDeleteRecordsMessage, null);
                message.Message = string.Format(message.Message, Deleted, entityName);
                yield return message;
            }
        }
    }
}
