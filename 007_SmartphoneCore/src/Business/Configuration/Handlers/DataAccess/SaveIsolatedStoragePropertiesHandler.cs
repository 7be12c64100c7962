/*
 * Collects the listed context properties into one JSON object keyed by property name. It saves
 * that object to a per-application storage file, in the shape that the properties loader reads
 * back into the bag.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess
{
    public class SaveIsolatedStoragePropertiesHandler : SharedActionHandler
    {
        public bool CommonFile { get; set; }

        public List<string> Properties { get; set; }

        public string StorageFileName { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var obj = new JObject();
            var storageProvider = ServiceRegistry.RequireService<IStorageProvider>();

            foreach (var property in Properties)
            {
                var propertyValue = context.GetProperty(property, ContextSource);
                // Null properties are left out, and the file is still written when none are found,
                // giving an empty object. JObject.Add throws if a name appears twice with non-null
                // values.
                if (propertyValue != null)
                {
                    obj.Add(property, JToken.FromObject(propertyValue));
                }
            }

            storageProvider.SaveFile(StorageFileName.GetUniqueFileName(CommonFile), obj.SerializeToJsonString());

            return Task.FromResult(true);
        }

        public override string Diagnostics => $"Saving properties to isolated storage file {StorageFileName}";
    }
}
