/*
 * Reads a stored JSON object and copies each of its top-level properties into the bag under the
 * same name. Arrays and objects stay as JSON tokens, dates become text, and every other value is
 * converted with Value<string>. An empty file does nothing. Any parse or conversion error ends the
 * copy quietly, and the properties already written stay in place.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess
{
    public class LoadIsolatedStoragePropertiesHandler : SharedActionHandler
    {
        public bool CommonFile { get; set; }

        public string StorageFileName { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var source = ServiceRegistry.RequireService<IStorageProvider>().ReadFile(StorageFileName.GetUniqueFileName(CommonFile));
            if (!string.IsNullOrEmpty(source))
            {
                try
                {
                    var jsonObject = JToken.Parse(source);
                    // An object's children are JProperty entries; if the file holds an array, none
                    // of its elements match, and nothing is copied.
                    foreach (var child in jsonObject.Children())
                    {
                        if (child is JProperty jp)
                        {
                            object val = null;
                            if (jp.Value.Type == JTokenType.Array)
                            {
                                val = jp.Value.Value<JArray>();
                            }
                            else if (jp.Value.Type == JTokenType.Object)
                            {
                                val = jp.Value.Value<JObject>();
                            }
                            else if (jp.Value.Type == JTokenType.Date)
                            {
                                // DateTime.ToString uses the current culture's format, so the
                                // stored text depends on the device's culture.
                                val = jp.Value.Value<DateTime>().ToString();
                            }
                            else
                            {
                                val = jp.Value.Value<string>();
                            }

                            context.UpdateBag(UpdateSource, jp.Name, val);
                        }
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }
            return Task.FromResult(true);
        }

        public override string Diagnostics => $"Loading properties from isolated storage file {StorageFileName}";
    }
}
