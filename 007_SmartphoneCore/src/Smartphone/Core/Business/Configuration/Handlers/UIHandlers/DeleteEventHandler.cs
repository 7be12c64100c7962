/*
 * Deletes a calendar event whose id is read from the evaluation context, checking calendar
 * permission first when a permission provider is registered. The boolean result is false only when
 * that permission check fails.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class DeleteEventHandler : SharedActionHandler
    {
        public string EventIdProperty { get; set; }

        public bool RetrieveFromCurrentItem { get; set; } // can override the ContextSource to use the Current Item

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // RetrieveFromCurrentItem lets GetSourceForItem choose the current item instead of
            // ContextSource as the place to read EventIdProperty from.
            EvaluationContextSource source = context.GetSourceForItem(ContextSource, RetrieveFromCurrentItem);

            object eventId = context.GetProperty(EventIdProperty, source);
            // A missing id is not a failure: nothing is deleted and true is returned.
            if (eventId != null)
            {
                ICalendarProvider calendarProvider = ServiceRegistry.RequestService<ICalendarProvider>();

                IPermissionProvider permissionProvider = ServiceRegistry.RequestService<IPermissionProvider>();
                if (permissionProvider != null)
                {
                    if (!await permissionProvider.AssertPermission(PermissionCode.Calendar, true))
                        return false;
                }

                if (calendarProvider != null)
                    calendarProvider.DeleteEvent(eventId.ToString());
            }

            return true;
        }
    }
}
