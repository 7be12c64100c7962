/*
 * Sends the survey responses held in the bag as one survey completion message to
 * api/surveycompletion, then clears them from the parent process bag. It first derives a failed
 * flag from the responses, then builds a MessageBuilder with generated, bagged and fixed header
 * values plus a Responses list picked from the response items. It awaits BuildMessage against
 * either the current or the parent bag, and afterwards stores the failed flag in the parent bag as
 * SurveyFailedResponse.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Smartphone.Core.SAL;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.SurveyHandlers
{
    public class SendStoreResponsesHandler : ProcessActionHandler
    {
        public string ResponseProperty { get; set; }

        public string SurveyIdProperty { get; set; }

        public string WorkOrderIdProperty { get; set; }

        public bool SourceContentFromChildProcess { get; set; }

        public override async Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            // A missing response property ends the handler with true, so nothing is sent or
            // removed and SurveyFailedResponse is left untouched.
            var responseProperty = context.GetProperty(ResponseProperty, null);
            if (responseProperty == null) {
                return true;
            }

            var isFailed = false;
            // Only an array can mark the survey failed: any item whose IsFailResponse reads as
            // "true" ignoring case counts, so a boolean true (read as "True") matches too. Any
            // other shape leaves isFailed false.
            if (responseProperty is JArray array) {
                isFailed = array.Any(q => q["IsFailResponse"] != null && q.Value<string>("IsFailResponse").ToLower() == "true");
            }

            // Falls back to the bag key SurveyId; the same key feeds the header below and is
            // removed in the cleanup.
            var surveyIdProperty = SurveyIdProperty ?? "SurveyId";

            //Survey completion message
            var surveyCompletionMessage = new MessageBuilder
            {
                HeaderProperties = new List<IMessagePropertyGenerator>
                {
                    new GeneratedMessagePropertyGenerator
                    {
                        // The Guid, time and GPS values are produced by the generators at build
                        // time, while IsFailedSurvey carries the value computed above, fixed when
                        // the builder is created.
                        MessagePropertyName = "SurveyResponseId",
                        PropertyType = GeneratedPropertyType.Guid
                    },
                    new BaggedMessagePropertyGenerator
                    {
                        MessagePropertyName = "SurveyId",
                        PropertyName = surveyIdProperty
                    },
                    new GeneratedMessagePropertyGenerator
                    {
                        MessagePropertyName = "DateCompleted",
                        PropertyType = GeneratedPropertyType.DateTimeOffset
                    },
                    new GeneratedMessagePropertyGenerator
                    {
                        MessagePropertyName = "GpsPosition",
                        PropertyType = GeneratedPropertyType.GpsPosition
                    },
                    new HardcodedMessagePropertyGenerator
                    {
                        MessagePropertyName = "IsFailedSurvey",
                        Value = isFailed
                    }
                },
                Objects = new List<IObjectBuilder>
                {
                    new ListPropertyGenerator
                    {
                        // Each item of the array stored under ResponseProperty contributes these
                        // six named fields to the Responses list.
                        MessagePropertyName = "Responses",
                        SourceProperty = ResponseProperty,
                        Selectors = new List<IPropertySelector>
                        {
                            new DefaultPropertySelector { MessagePropertyName = "QuestionId", PropertyName = "QuestionId" },
                            new DefaultPropertySelector { MessagePropertyName = "Answer", PropertyName = "Answer" },
                            new DefaultPropertySelector { MessagePropertyName = "SignatureId", PropertyName = "SignatureId" },
                            new DefaultPropertySelector { MessagePropertyName = "Signature", PropertyName = "Signature"},
                            new DefaultPropertySelector { MessagePropertyName = "ImageData", PropertyName = "ImageData"},
                            new DefaultPropertySelector { MessagePropertyName = "IsFailResponse", PropertyName = "IsFailResponse"}
                        }
                    }
                },
                Url = "api/surveycompletion",
                PoisonMessageHandling = PoisonMessageHandlingOptions.UseQueue,
                Version = 1
            };

            // Include the Work Order ID if required
            if (!string.IsNullOrEmpty(WorkOrderIdProperty)) {
                // The WorkOrderId value is read from the bag under the configured name when the
                // message is built.
                surveyCompletionMessage.HeaderProperties.Add(new BaggedMessagePropertyGenerator
                {
                    MessagePropertyName = "WorkOrderId",
                    PropertyName = WorkOrderIdProperty
                });
            }

            // SourceContentFromChildProcess picks the bag the generators read from; the cleanup
            // below always targets the parent process bag.
            var source = SourceContentFromChildProcess ? EvaluationContextSource.CurrentPropertyBag : EvaluationContextSource.ParentPropertyBag;
            await surveyCompletionMessage.BuildMessage(context, source, string.Empty);

            // The responses were passed on the the Message building task and can now be removed
            context.ParentProcess.PropertyBag.RemoveProperty(ResponseProperty);
            context.ParentProcess.PropertyBag.RemoveProperty(surveyIdProperty);
            context.UpdateBag(EvaluationContextSource.ParentPropertyBag, "SurveyFailedResponse", isFailed);

            return true;
        }
    }
}
