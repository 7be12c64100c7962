/*
 * Moves items from one JSON collection onto the matching items of another, changing the token in
 * place. Items selected by ShardCollectionPath are grouped by their IdProperty string. Each group
 * is written as an array under ShardedPropertyName on the first destination object with the same
 * id. Groups without a matching destination are dropped.
 */
namespace Smartphone.Core.Business.Configuration.Json.Operations
{
    using System.Linq;

    using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
    using Smartphone.Core.Business.DynamicForms;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class JsonShardListOperation : IJsonOperation
    {
        public string ShardCollectionPath
        {
            get;
            set;
        }

        public string DestinationCollectionPath
        {
            get;
            set;
        }

        public string IdProperty
        {
            get;
            set;
        }

        public string ShardedPropertyName
        {
            get;
            set;
        }

        public void Operate(JToken obj, EvaluationContext context)
        {
            var shardCollection = obj.SelectTokens(this.ShardCollectionPath);
            // The destination tokens are gathered into a list once, so every group searches the
            // same snapshot.
            var destCollection = obj.SelectTokens(this.DestinationCollectionPath).ToList();

            // Values<JObject>() takes the children of each selected token, so both paths are
            // expected to select containers of objects, such as arrays.
            var groupings = shardCollection.Values<JObject>().GroupBy(a => a.Value<string>(this.IdProperty));
            foreach (var grp in groupings)
            {
                var match = destCollection.Values<JObject>().FirstOrDefault(d => d.Value<string>(this.IdProperty) == grp.Key);
                if (match != null)
                {
                    match[this.ShardedPropertyName] = new JArray(grp);
                }
            }
        }

        public string SubToken
        {
            get;
            set;
        }
    }
}
