/*
 * Builds REST clients whose HTTP handler depends on whether a configured environment matches the
 * base URL. For a matching environment it uses an HPKP trust manager. If that environment names a
 * client certificate, it asks the Android KeyChain for the certificate through a cached callback
 * provider and blocks until the choice arrives. Without a matching environment, a plain TLS
 * handler is used.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Security;
using Android.Util;
using Java.Security;
using Java.Security.Cert;
using Smartphone.App.Android.Framework.Http;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;
using Javax.Net.Ssl;
using System.Runtime.ExceptionServices;
using Stream = System.IO.Stream;
using Environment = Smartphone.Core.SAL.Environment;

namespace Smartphone.App.Android.Business.Providers
{
    public class AndroidRestClientFactory : RestClientFactory
    {
        /// <summary>
        /// One callback provider per certificate name, so this factory shows the KeyChain chooser
        /// once per name. Later clients reuse the outcome, including a null outcome after access
        /// was denied.
        /// </summary>
        private readonly ConcurrentDictionary<string, KeyChainCallbackProvider> _keychainProvider = new ConcurrentDictionary<string, KeyChainCallbackProvider>();

        private class KeyChainCallbackProvider : Java.Lang.Object, IKeyChainAliasCallback
        {
            private readonly object _lock = new object();
            private TaskCompletionSource<KeyStoreKeyManager> _taskSource;


            /// <summary>
            /// The first call opens the system alias chooser with the alias preselected. Later
            /// calls return the same task without prompting again.
            /// </summary>
            public Task<KeyStoreKeyManager> Request(string alias)
            {
                lock (_lock)
                {
                    if (_taskSource == null)
                    {
                        LogAuthMessage($"Attempting to load certificate with alias: '{alias}'");
                        KeyChain.ChoosePrivateKeyAlias(ApplicationState.Instance.CurrentActivity, this, null, null, null, 0, alias);
                        _taskSource = new TaskCompletionSource<KeyStoreKeyManager>();
                    }
                }
                return _taskSource.Task;
            }

            /// <summary>
            /// KeyChain callback: a non-empty alias loads the key manager, while an empty alias
            /// (access denied) or a certificate error completes with null. TrySetResult makes any
            /// repeated callback harmless.
            /// </summary>
            public void Alias(string alias)
            {
                try
                {
                    if (!string.IsNullOrEmpty(alias))
                    {
                        var keyStoreManager = KeyStoreKeyManager.FromAlias(alias, Application.Context);
                        LogAuthMessage($"Sucessfully loaded certificate with alias: '{alias}'");
                        _taskSource.TrySetResult(keyStoreManager);
                    }
                    else
                    {
                        LogAuthMessage($"User denied access to certificate and an empty alias was returned in the callback");
                        _taskSource.TrySetResult(null);
                    }
                }
                catch (CertificateException e)
                {
                    LogAuthMessage($"Error loading certificate with alias: '{alias}'. Message: {e.Message}");
                    _taskSource.TrySetResult(null);
                }
            }
        }

        protected override IRestClient CreateRestClientInstance(
            string baseUrl,
            bool noPoisonMessageQueue = false,
            CookieContainer cookieContainer = null,
            string poisonMessageQueueUrl = null)
        {
            var cMgr = ServiceRegistry.RequestService<IConfigurationManager>();

            Environment env = null;

            // An empty base URL or a missing configuration manager leaves env null, which selects
            // the plain TLS handler.
            if (!string.IsNullOrEmpty(baseUrl))
            {
                env = cMgr?.FindEnvironment(new System.Uri(baseUrl));
            }

            HttpClientHandler handler = null;

            if (env != null)
            {
                IKeyManager keyManager = null;

                if (!string.IsNullOrEmpty(env.ClientCertificateName))
                {
                    var keychainProvider = _keychainProvider.GetOrAdd(env.ClientCertificateName, (key) => new KeyChainCallbackProvider());
                    // Blocks the calling thread until the alias callback completes the task.
                    keyManager = keychainProvider.Request(env.ClientCertificateName).Result;
                    if (keyManager == null)
                    {
                        LogAuthMessage("Warning, client certificate requested but could not be accessed. Either because the user or device manager denied us access, standard handler will be used");
                    }
                }

                var trustManager = new HPKPTrustManager(env);
                // Without a key manager, the handler is built with the trust manager alone.
                handler = keyManager != null ? new AndroidKeyStoreClientHandler(keyManager, trustManager) : new AndroidKeyStoreClientHandler(trustManager);
            }
            else
            {
                handler = new AndroidTLSClientHandler();
            }

            return new RestClient(baseUrl, noPoisonMessageQueue, cookieContainer, handler, poisonMessageQueueUrl);
        }
        private static void LogAuthMessage(string message)
        {
            Log.Debug("fluid.mobilestar.brirero-auth", message);
        }
    }

}
