/*
 * Merges values from the current process's property bag into a JSON object kept under
 * ParentResponseProperty, creating the object if it is absent, then writes that object back to the
 * chosen bag. When SurveyQuestionPropertyNames is set, only properties whose names appear in the
 * list stored under that name are copied; otherwise every property is copied. Each value is stored
 * as a string, null becomes empty, and keys already present are overwritten.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.SurveyHandlers
{
    public class SaveSurveyResponsesHandler : SharedActionHandler
    {
        public string SurveyQuestionPropertyNames { get; set; }

        public string ParentResponseProperty { get; set; }

        public bool UseChildProcess { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // UseChildProcess is passed negated, and the same source is used both to read the
            // response object here and to write it back at the end.
            var contextSource = context.GetSourceForProcess(ContextSource, !UseChildProcess);
            JObject parentResponse = context.GetProperty(ParentResponseProperty, contextSource) as JObject;

            if (parentResponse == null)
                parentResponse = new JObject();

            if (!string.IsNullOrEmpty(SurveyQuestionPropertyNames))
            {
                // The name list is read through ContextSource, not contextSource; if it is not a
                // List<string>, nothing is copied but the object is still written back.
                var propertyNames = context.GetProperty(SurveyQuestionPropertyNames, ContextSource) as List<string>;
                if (propertyNames != null)
                {
                    var dictionary = context.CurrentProcess.PropertyBag.GetProperties();
                    // The join keeps only bag entries whose key is in the list, e.g. bag {A:1,
                    // B:2} with list [A] copies just A, stored as "1".
                    foreach (var property in dictionary.Join(propertyNames, p => p.Key, pn => pn, (p, pn) => p))
                    {
                        var propertyValue = property.Value?.ToString() ?? string.Empty;

                        if (parentResponse[property.Key] == null)
                            parentResponse.Add(property.Key, propertyValue);
                        else
                            parentResponse[property.Key] = propertyValue;
                    }
                }
            }
            else
            {
                var dictionary = context.CurrentProcess.PropertyBag.GetProperties();
                foreach (var property in dictionary)
                {
                    var propertyValue = (property.Value == null) ? string.Empty : property.Value.ToString();

                    if (parentResponse[property.Key] == null)
                        parentResponse.Add(property.Key, propertyValue);
                    else
                        parentResponse[property.Key] = propertyValue;
                }
            }

            context.UpdateBag(contextSource, ParentResponseProperty, parentResponse);

            return Task.FromResult(true);
        }
    }
}
