using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class SendEmailHandler : DynamicFormActionHandler
    {
        public IPropertyGenerator RecipientPropertyGenerator { get; set; }
        public IPropertyGenerator SubjectPropertyGenerator { get; set; }
        public IPropertyGenerator BodyPropertyGenerator { get; set; }
        public bool UseCurrentItem { get; set; }
        public string AttachmentProperty { get; set; }
        public string AttachmentValuePath { get; set; }

        public override async Task<HandlerResult> Handle(
            DynamicFormAction action, EvaluationContext context)
        {
            var emailProvider = ServiceRegistry.RequestService<IEmailProvider>();
            if (emailProvider != null)
            {
                var permissionProvider = ServiceRegistry.RequestService<IPermissionProvider>();
                if (permissionProvider != null)
                {
                    // A denied permission halts the chain; if no permission provider is
                    // registered, the check is skipped and sending goes ahead.
                    if (!await permissionProvider.AssertPermission(PermissionCode.Storage, true))
                    {
                        return new HandlerResult(HandlerResults.Halt);
                    }
                }

                // The source is chosen once from ContextSource and UseCurrentItem and then reused
                // for every lookup below.
                EvaluationContextSource source = context.GetSourceForItem(ContextSource, UseCurrentItem);

                // Please note that it's necessary to use the same source for all the retrievals
                // since the attachment might have been generated on the fly (i.e. look at the
                // screenshot property).
                object recipientsObj = context.GetValue(RecipientPropertyGenerator, source: source);
                object subjectObj = context.GetValue(SubjectPropertyGenerator, source: source);

                // The body stays an empty string when no body generator is set or the generator
                // evaluates to null.
                string message = string.Empty;
                if (BodyPropertyGenerator != null)
                {
                    object messageObj = context.GetValue(
                        BodyPropertyGenerator, source: source);
                    if (messageObj != null)
                    {
                        message = messageObj.ToString();
                    }
                }

                List<string> attachments = new List<string>();
                // If the property is missing or is not a JArray, attachments stays an empty list,
                // never null.
                if (!string.IsNullOrEmpty(AttachmentProperty))
                {
                    // Use the JPath to extract the results we are interested in.
                    if (context.GetProperty(AttachmentProperty, source) is JArray attachObject)
                    {
                        // Without a value path each element is used whole through ToString: for
                        // example, a string element "a.jpg" gives a.jpg, while an object element
                        // gives its JSON text.
                        if (string.IsNullOrEmpty(AttachmentValuePath))
                        {
                            attachments = attachObject.Select(c => c.ToString()).ToList();
                        }
                        else
                        {
                            // With a value path each element is queried by SelectToken, and
                            // elements where the path finds nothing are dropped; for example, path
                            // file over [{file:"a"}, {}] yields just a.
                            attachments = attachObject.Select(
                                c => c.SelectToken(AttachmentValuePath)?.Value<string>())
                                .Where(a => a != null).ToList();
                        }                        
                    }
                }

                // The email is sent only when both recipients and subject are non-null. Otherwise
                // sending is skipped silently and the action still continues.
                if (recipientsObj != null && subjectObj != null)
                {
                    await emailProvider.SendEmail(
                        recipientsObj.ToString(), subjectObj.ToString(), message, attachments);
                }
            }

            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
