/*
 * Runs when a sub-process form is accepted and puts its data object into a collection kept in the
 * parent's property bag. A new object is appended, while an existing object is only submitted as
 * updated; a missing collection is first created empty and registered. Before a new object is
 * added, its primary key, named by the parent's matching dynamic list control, is checked against
 * the list. A duplicate shows an error and returns false, the same result ExitProcessHandlerChain
 * returns to break the chain.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    public class HandleSubProcessAddOrEditHandler : ProcessActionHandler
    {
        public string CollectionMetadataProperty { get; set; }
        
        public bool DisableBackButton { get; set; }

        public override Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            var proc = context.CurrentProcess as IProcess;
            if (proc == null)
                return Task.FromResult(true);
            
            bool isNew = false;
            JArray list = null;
            if (!string.IsNullOrEmpty(CollectionMetadataProperty))
            {
                list = context.GetProperty(CollectionMetadataProperty,
                    EvaluationContextSource.ParentPropertyBag,
                    false) as JArray;
                // We need to create the target collection if it doesn't exist.
                if (list == null)
                {
                    // A freshly created collection counts the object as new even if the process
                    // already has one, so such an object is both submitted and appended below.
                    isNew = true;
                    list = new JArray();
                    context.UpdateBag(EvaluationContextSource.ParentPropertyBag, CollectionMetadataProperty, list, false, false);
                }
                else
                {
                    // For an existing collection, an object is new only when the process has no
                    // data object yet, that is, an add rather than an edit.
                    isNew = proc.Object == null;
                    
                    // Find the target dynamic list, if any is defined in the parent process.
                    var listCtl = context.ParentProcess?.FullControlSet(Device.Orientation.Current).OfType<DynamicListControl>().FirstOrDefault(l => l.MetadataProperty == CollectionMetadataProperty);
                    if (listCtl != null && !string.IsNullOrEmpty(listCtl.PrimaryKeyProperty) && isNew)
                    {
                        var pkObj = proc.PropertyBag[listCtl.PrimaryKeyProperty];
                        if (pkObj != null)
                        {
                            // Keys are compared as strings, so a numeric 42 and a text "42" clash.
                            var newPk = pkObj.ToString();
                            // If this is a new object, we check so that the data object doesn't already exist in the list
                            if (list.Values<JObject>().Any(t => t.Value<object>(listCtl.PrimaryKeyProperty)?.ToString() == newPk))
                            {
                                var ntf = ServiceRegistry.RequestService<INotificationService>();
                                // Without a registered notification service, no message is shown
                                // and the duplicate goes on to be added.
                                if (ntf != null)
                                {
                                    ntf.ShowMessage(new DynamicControlMessage { LCID = "*", Message = "The entered values conflict with an existing item and therefore cannot be added to the list", Caption = "Error" }, NotificationType.Ok,  disableBackButton: DisableBackButton);
                                    return Task.FromResult(false);
                                }
                            }
                        }
                    }
                }
            }

            // Make sure we mark the bag as dirty since the user has entered the sub-form
            var jo = proc.PropertyBag.GetEntity(proc.Object);
            // Only an existing object is submitted as updated; a new object reaches the list only
            // through the append below.
            if (proc.Object != null)
                proc.SubmitUpdatedObject(jo);
            
            if (isNew && list != null)
                list.Add(jo);
            
            return Task.FromResult(true);
        }
    }
}
