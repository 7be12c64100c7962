/*
 * Hands out REST clients and reuses one cached client for each distinct combination of base URL,
 * poison-message flag and cookie container. The cache is static and locked, so every factory
 * instance shares it. CreateNew bypasses the cache, and RefreshCache empties it so that later
 * Create calls build fresh clients.
 */
using System.Collections.Generic;
using System;
using System.Net;

namespace Smartphone.Core.Framework.RestClient
{
    public class RestClientFactory : IRestClientFactory
    {
        /// <summary>
        /// Keyed by Connection; the dictionary's default comparer uses Connection's IEquatable
        /// Equals.
        /// </summary>
        private static readonly Dictionary<Connection, IRestClient> _cache = new Dictionary<Connection, IRestClient>();

        public IRestClient Create(string baseUrl)
        {
            return Create(baseUrl, false);
        }
        
        public IRestClient CreateNew(string baseUrl)
        {
            return CreateRestClientInstance(baseUrl);
        }

        /// <summary>
        /// poisonMessageQueueUrl is not part of the key. A later call with the same URL, flag and
        /// cookies gets the client built with the first call's queue URL.
        /// </summary>
        public IRestClient Create(string baseUrl, bool noPoisonMessageQueue, CookieContainer cookieContainer = null, string poisonMessageQueueUrl = null)
        {
            var connection = new Connection(baseUrl, noPoisonMessageQueue, cookieContainer);

            lock (_cache)
            {
                if (!_cache.ContainsKey(connection))
                {
                    _cache[connection] = CreateRestClientInstance(baseUrl, noPoisonMessageQueue, cookieContainer, poisonMessageQueueUrl);
                }

                return _cache[connection];
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply a different IRestClient; both the cached and the
        /// uncached paths go through it.
        /// </summary>
        protected virtual IRestClient CreateRestClientInstance(string baseUrl, bool noPoisonMessageQueue = false, CookieContainer cookieContainer = null, string poisonMessageQueueUrl = null)
        {
            return new RestClient(baseUrl, noPoisonMessageQueue, cookieContainer, null, poisonMessageQueueUrl);
        }

        public void RefreshCache()
        {
            lock (_cache)
            {
                _cache.Clear();
            }
        }

        class Connection : IEquatable<Connection>
        {
            public Connection(string baseUrl, bool poisionMessageHandling = false, CookieContainer container = null)
            {
                BaseUrl = baseUrl;
                PoisionMessageHandling = poisionMessageHandling;
                Cookies = container;
            }

            public string BaseUrl { get; private set; }
            public bool PoisionMessageHandling { get; private set; }
            public CookieContainer Cookies { get; private set; }

            public bool Equals(Connection other)
            {
                // URLs are compared ignoring case under the current culture, so different-case
                // forms of one URL share a client.
                if (string.Equals(BaseUrl, other.BaseUrl, StringComparison.CurrentCultureIgnoreCase) &&
                    PoisionMessageHandling == other.PoisionMessageHandling)
                {
                    if (Cookies == null)
                        return other.Cookies == null;
                    // CookieContainer does not override Equals, so two connections match only when
                    // they hold the same container instance.
                    return Cookies.Equals(other.Cookies);
                }
                return false;
            }

            public override int GetHashCode()
            {
                // Combines the parts with XOR; a null or empty URL and a null container add
                // nothing to the hash.
                var result = PoisionMessageHandling.GetHashCode();
                if (!string.IsNullOrEmpty(BaseUrl))
                    result ^= BaseUrl.GetHashCode();
                if (Cookies != null)
                    result ^= Cookies.GetHashCode();
                return result;
            }
        }
    }
}
