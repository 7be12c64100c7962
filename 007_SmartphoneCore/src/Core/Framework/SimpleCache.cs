using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Framework
{
    /// <summary>
    /// Keeps the full contents of cached entities in memory until they are expired by a change.
    /// Safe to use from several threads; callers get their own copy of the cached items.
    /// </summary>
    public class SimpleCache
    {
        private readonly ConcurrentDictionary<string, JArray> _entities = new ConcurrentDictionary<string, JArray>();

        public bool IsCached(string entity)
        {
            return _entities.ContainsKey(entity);
        }

        public JArray GetCache(string entity)
        {
            JArray items;
            if (!_entities.TryGetValue(entity, out items))
            {
                return null;
            }
            return (JArray)items.DeepClone();
        }

        public void Cache(string entity, JArray items)
        {
            _entities[entity] = items;
        }

        public void Expire(string entity)
        {
            JArray items;
            _entities.TryRemove(entity, out items);
        }
    }
}
