/*
 * A named store of arbitrary objects shared between callers, where every operation runs under a
 * lock on the dictionary.
 */
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration
{
    public class GlobalBucket
    {
        readonly Dictionary<string, object> _contents = new Dictionary<string, object>();

        public void AddItem(string name, object value)
        {
            lock (_contents)
            {
                // Uses indexer assignment, so adding an existing name replaces its value instead
                // of throwing.
                _contents[name] = value;
            }
        }

        public void RemoveItem(string name)
        {
            lock (_contents)
            {
                _contents.Remove(name);
            }
        }

        public void Empty()
        {
            lock (_contents)
            {
                _contents.Clear();
            }
        }

        public object GetItem(string name)
        {
            lock (_contents)
            {
                // A missing name yields null, which looks the same as a stored null.
                _contents.TryGetValue(name, out object value);
                return value;
            }
        }

        public IEnumerable<KeyValuePair<string, object>> GetContents()
        {
            lock (_contents)
            {
                // Returns a copy taken under the lock, so callers can enumerate it while others
                // keep changing the bucket.
                return _contents.ToList();
            }
        }
    }
}
