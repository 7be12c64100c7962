/*
 * Turns a JSON object of survey answers, keyed by "surveyId,questionId", into an Answers array
 * shaped per question type, using the question set to look up each control's type and fail
 * settings. It records Answers, FailedSurvey and, if absent, SurveyId in the chosen process's bag.
 * Unless CreateOnly is set, it then sends a survey completion message built from those bag values,
 * removes the consumed properties and stores the failed flag as SurveyFailedResponse in the parent
 * bag.
 */
using System;
using System.Linq;
using System.Globalization;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.SurveyHandlers
{
    public class SendSurveyResponsesHandler : SharedActionHandler
    {
        public string ParentResponseProperty { get; set; }

        public string QuestionSetProperty { get; set; }

        public bool UseChildProcess { get; set; }

        public bool CreateOnly { get; set; }

        public string WorkOrderIdProperty { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // Without a parent process the current one is used regardless of UseChildProcess; the
            // same choice is repeated when picking the message source, so the builder reads the
            // bag written here.
            var sourceProcess = (context.ParentProcess == null || UseChildProcess) ? context.CurrentProcess : context.ParentProcess;

            // No responses object means nothing is built or sent, and the handler still reports
            // success.
            if (!(sourceProcess.PropertyBag[ParentResponseProperty] is JObject responses)) {
                return true;
            }

            var viewDefinition = new JArray();
            var questions = sourceProcess.PropertyBag[QuestionSetProperty] as JArray;
            if (questions != null) {
                foreach (var q in questions) {
                    if (q.SelectToken("Controls") is JArray controls) {
                        // The controls of every question are appended to one flat array, so the
                        // lookup below can search all controls by QuestionId at once.
                        viewDefinition.Add(controls.Values<JObject>());
                    }
                }
            }

            var isFailed = false;
            var answers = new JArray();
            foreach (var r in responses) {
                var rQuestion = r.Key.Split(',');
                // Keys must split into exactly two parts with an integer second part, e.g. "12,34"
                // gives question 34, while "34" or "12,x" is skipped.
                if (rQuestion.Count() != 2 || !int.TryParse(rQuestion[1], out var qId)) {
                    continue;
                }
                var surveyId = int.Parse(rQuestion[0]);
                // An existing SurveyId is kept; otherwise the first usable key sets it, and the
                // message carries that single id.
                if (!sourceProcess.PropertyBag.Contains("SurveyId")) {
                    sourceProcess.PropertyBag.UpdateBag("SurveyId", surveyId);
                }

                //find matching control
                var control = viewDefinition.FirstOrDefault(q => q.Value<int>("QuestionId") == qId);

                var answer = new JObject { { "QuestionId", qId } };
                if (control != null) {
                    // The type is read as a byte from QuestionTypeId; types not listed in the
                    // switch get the generic answer shape.
                    var type = control.Value<byte>("QuestionTypeId");
                    switch (type) {
                        case 7: //Image
                            // An empty image answer sets answer to null, so the question is left
                            // out of Answers entirely.
                            if (r.Value != null && !string.IsNullOrEmpty(r.Value.ToString())) {
                                answer.Add("ImageData", r.Value);
                                answer.Add("SignatureId", Guid.NewGuid());
                            } else {
                                answer = null;
                            }
                            break;
                        case 8: //Signature
                            // The signature points go into a nested object whose SignatureId
                            // matches the one on the answer, linking the two.
                            if (r.Value != null && !string.IsNullOrEmpty(r.Value.ToString())) {
                                var signature = new JObject();
                                var signatureId = Guid.NewGuid();
                                signature.Add("SignatureId", signatureId);
                                signature.Add("Points", r.Value);

                                answer.Add("SignatureId", signatureId);
                                answer.Add("Signature", signature);
                            } else {
                                answer = null;
                            }
                            break;
                        case 6: //Timepicker
                            answer.Add("Signature", null);
                            answer.Add("SignatureId", Guid.NewGuid());
                            // A null value stores a null Answer, while a non-empty value that
                            // parses in neither the current nor the invariant culture adds no
                            // Answer key at all. A parsed value keeps only its date, written with
                            // the current culture's short date pattern "d".
                            if (r.Value != null) {
                                var valueString = r.Value.ToString();
                                if (!string.IsNullOrEmpty(valueString) && (DateTime.TryParse(valueString, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out var value) || DateTime.TryParse(valueString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out value))) {
                                    answer.Add("Answer", value.Date.ToString("d"));
                                }
                            } else {
                                answer.Add("Answer", null);
                            }
                            break;
                        case 5: //Checkbox
                            {
                                var isFail = false;
                                var responseFailText = control.Value<string>("FailResponseText");
                                // The answer fails when it equals FailResponseText ignoring case,
                                // and any failing answer also marks the whole survey failed.
                                if (responseFailText != null && !string.IsNullOrEmpty(r.Value.ToString())) {
                                    isFail = responseFailText.ToLower() == r.Value.ToString().ToLower();
                                }

                                answer.Add("Signature", null);
                                answer.Add("SignatureId", Guid.NewGuid());
                                answer.Add("Answer", r.Value);
                                answer.Add("IsFailResponse", isFail);
                                isFailed = isFail || isFailed;
                            }
                            break;
                        case 4:
                        case 11:
                            {
                                bool isFail = false;
                                // Fail options are a JSON array string in the SurveyResponses bag
                                // object under the response key plus FailOptionList, e.g.
                                // "12,34FailOptionList".
                                if (sourceProcess.PropertyBag["SurveyResponses"] is JObject surveyResponses &&
                                    surveyResponses.Value<string>(r.Key + "FailOptionList") != null) {
                                    if (!string.IsNullOrEmpty(r.Value?.ToString())) {
                                        // The answer fails if some option's QuestionOptionId
                                        // equals the answer value; e.g. answer 5 builds the filter
                                        // $.[?(@.QuestionOptionId==5)].
                                        isFail = JArray.Parse(surveyResponses.Value<string>(r.Key + "FailOptionList"))
                                            .SelectToken(string.Format("$.[?(@.QuestionOptionId=={0})]", r.Value)) != null;
                                    }
                                }

                                answer.Add("Signature", null);
                                answer.Add("SignatureId", Guid.NewGuid());
                                answer.Add("Answer", r.Value);
                                answer.Add("IsFailResponse", isFail);
                                isFailed = isFail || isFailed;
                            }
                            break;
                        default:
                            answer.Add("Signature", null);
                            answer.Add("SignatureId", Guid.NewGuid());
                            answer.Add("Answer", r.Value);
                            break;
                    }
                } else {
                    answer.Add("Signature", null);
                    answer.Add("SignatureId", Guid.NewGuid());
                    answer.Add("Answer", r.Value);
                }

                // Null answers come only from empty image or signature responses.
                if (answer != null) {
                    answers.Add(answer);
                }
            }

            // Answers and FailedSurvey are written in both modes; with CreateOnly set, the handler
            // stops after this.
            sourceProcess.PropertyBag.UpdateBag("Answers", answers);
            sourceProcess.PropertyBag.UpdateBag("FailedSurvey", isFailed);

            if (!CreateOnly) {
                //Survey completion message
                var surveyCompletionMessage = new MessageBuilder
                {
                    HeaderProperties = new System.Collections.Generic.List<IMessagePropertyGenerator>
                    {
                        new GeneratedMessagePropertyGenerator { MessagePropertyName = "SurveyResponseId", PropertyType = GeneratedPropertyType.Guid },
                        new BaggedMessagePropertyGenerator { MessagePropertyName = "SurveyId", PropertyName = "SurveyId" },
                        new GeneratedMessagePropertyGenerator { MessagePropertyName = "DateCompleted", PropertyType = GeneratedPropertyType.DateTimeOffset },
                        new GeneratedMessagePropertyGenerator { MessagePropertyName = "GpsPosition", PropertyType = GeneratedPropertyType.GpsPosition },
                        new BaggedMessagePropertyGenerator { MessagePropertyName = "IsFailedSurvey", PropertyName = "FailedSurvey" }
                    },
                    Objects = new System.Collections.Generic.List<IObjectBuilder>
                    {
                        new ListPropertyGenerator
                        {
                            // The Responses list reads the Answers array written above, and
                            // IsFailedSurvey comes from the FailedSurvey bag value rather than a
                            // fixed value.
                            MessagePropertyName = "Responses",
                            SourceProperty = "Answers",
                            Selectors = new System.Collections.Generic.List<IPropertySelector>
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
                    PoisonMessageHandling = Smartphone.Core.SAL.PoisonMessageHandlingOptions.UseQueue,
                    Version = 1
                };

                // Include the Work Order ID if required
                if (!string.IsNullOrEmpty(WorkOrderIdProperty)) {
                    surveyCompletionMessage.HeaderProperties.Add(new BaggedMessagePropertyGenerator
                    {
                        MessagePropertyName = "WorkOrderId",
                        PropertyName = WorkOrderIdProperty
                    });
                }

                var source = (context.ParentProcess == null || UseChildProcess) ? EvaluationContextSource.CurrentPropertyBag : EvaluationContextSource.ParentPropertyBag;
                // Building is awaited before the removals below, so the bag still holds SurveyId,
                // Answers and the response object while the message is built.
                await surveyCompletionMessage.BuildMessage(context, source, string.Empty);

                //The responses were passed on the the Message building task and can now be removed
                sourceProcess.PropertyBag.RemoveProperty(ParentResponseProperty);
                sourceProcess.PropertyBag.RemoveProperty("SurveyId");
                sourceProcess.PropertyBag.RemoveProperty("Answers");
                sourceProcess.PropertyBag.RemoveProperty(QuestionSetProperty);

                // The failed flag always goes to the parent bag, even when the other values were
                // read from the current process bag.
                context.UpdateBag(EvaluationContextSource.ParentPropertyBag, "SurveyFailedResponse", isFailed);
            }
            // Success is returned whether or not a message was sent.
            return true;
        }
    }
}
