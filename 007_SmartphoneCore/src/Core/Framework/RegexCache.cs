/*
 * Matches a pattern against input. The configuration's regex cache settings decide whether it
 * builds a new Regex, uses the static Regex.Match, or reuses a Regex stored in an instance
 * dictionary. The configuration manager is looked up lazily and kept until Reset, which also
 * empties the dictionary. Cached entries are keyed by the item's id field when present, and
 * otherwise by the pattern text.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Smartphone.Core.Business.Configuration;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Framework
{
    public class RegexCache
    {
        private IConfigurationManager _configurationManager;

        /// <summary>
        /// Makes the next Match look up the configuration manager again and rebuild every cached
        /// pattern.
        /// </summary>
        public void Reset()
        {
            _configurationManager = null;
            _regexes.Clear();
        }

        public Match Match(string regex, string input, JObject item = null)
        {
            if (_configurationManager == null)
            {
                _configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
            }

            // With no manager or no settings, every call compiles a fresh Regex.
            if (_configurationManager?.RegexCacheSettings == null)
                return DefaultRegex(regex, input);

            if (_configurationManager.RegexCacheSettings.UseStaticCheck)
            {
                return Regex.Match(input, regex);
            }
            else
            {
                if (_configurationManager.RegexCacheSettings.CacheRegexes)
                {
                    // With OnlyCacheDbRegexes set, a call without an item is never cached.
                    if (item == null && _configurationManager.RegexCacheSettings.OnlyCacheDbRegexes)
                    {
                        return DefaultRegex(regex, input);
                    }

                    // regex is the dictionary key if there is no id for the regex provided
                    // if an id is present then it is the dictionary key
                    string key = regex;
                    if (item != null && !string.IsNullOrEmpty(_configurationManager.RegexCacheSettings.IdField))
                    {
                        string id = item.Value<string>(_configurationManager.RegexCacheSettings.IdField);
                        if (id != null)
                        {
                            key = id;
                        }
                    }

                    Regex rgx;
                    // Under an id key the first pattern seen for that id stays cached. A later
                    // call with the same id and a different pattern still matches with the first
                    // one.
                    if (!_regexes.TryGetValue(key, out rgx))
                    {
                        rgx = new Regex(regex);
                        _regexes[key] = rgx;
                    }

                    return rgx.Match(input);
                }
                else
                {
                    return DefaultRegex(regex, input);
                }
            }
        }

        private Match DefaultRegex(string regex, string input)
        {
            Regex rgx = new Regex(regex);
            return rgx.Match(input);
        }

        private Dictionary<string, Regex> _regexes = new Dictionary<string, Regex>();
    }
}
