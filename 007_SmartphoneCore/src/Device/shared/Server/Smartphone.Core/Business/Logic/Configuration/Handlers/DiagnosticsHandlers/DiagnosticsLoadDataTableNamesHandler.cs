/*
 * Lists the database's table names as an array of {"TableName": name} objects under
 * ResultProperty, leaving out any names given in SkipTables.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers
{
    public class DiagnosticsLoadDataTableNamesHandler : DynamicFormActionHandler
    {
        public string ResultProperty { get; set; }

        /// <summary>
        /// A null list skips nothing, and names must match exactly because the check is
        /// List.Contains on strings.
        /// </summary>
        public List<string> SkipTables { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var database = ServiceRegistry.RequestService<IDatabase>();

            var jArray = new JArray();
            foreach (var tableName in database.TableNames)
            {
                // For example, tables [A, B, C] with SkipTables [B] yield [{"TableName":"A"},
                // {"TableName":"C"}].
                if (null == SkipTables || !SkipTables.Contains(tableName))
                {
                    // Each name is wrapped in an object rather than stored as a bare string, which
                    // gives each entry a named field.
                    var jObject = new JObject {{"TableName", tableName}};
                    jArray.Add(jObject);
                }
            }

            context.UpdateBag(UpdateSource, ResultProperty, jArray);
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
