/*
 * Pairs a database JSON record with its id and display text; ToString returns the description so
 * pickers display it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.DataSources
{
    public class JsonListEntry
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public JObject Data { get; set; }
        public override string ToString()
        {
            return Description;
        }
    }
}
