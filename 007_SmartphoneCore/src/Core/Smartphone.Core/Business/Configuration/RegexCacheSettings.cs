/*
 * Settings holder with regex caching and static-check flags, plus an IdField name.
 */
namespace Smartphone.Core.Business.Configuration
{
    public class RegexCacheSettings
    {
        public bool UseStaticCheck { get; set; }
        public bool CacheRegexes { get; set; }
        public string IdField { get; set; }
        public bool OnlyCacheDbRegexes { get; set; }
    }
}
