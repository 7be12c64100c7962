/*
 * Runs an OpenID Connect authorization-code sign-in and an end-session flow through AppAuth, using
 * the main activity to launch the browser intents. LoginAsync fetches the server's discovery
 * document, builds the request and calls GetToken, which launches the intent and returns a
 * TaskCompletionSource task that SetToken later completes with the exchanged tokens. LogoffAsync
 * works the same way, awaiting a second source that SetSessionEndResult completes. The
 * authorization service, client secret and ID token are kept in fields between these calls.
 * SetToken therefore needs a prior LoginAsync, and LogoffAsync sends the ID token from the last
 * successful exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Smartphone.App.Android.UI.Activities;
using AUri = Android.Net;
using Android.OS;
using OpenId.AppAuth;
using OpenId.AppAuth.Browser;
using Smartphone.Core.Device;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL.MessagingObjects;
using Smartphone.Core.SAL;
using Android.Util;

namespace Smartphone.App.Android.Business.Providers
{
    public class AndroidAuthProvider : IAuthProvider
    {
        /// <summary>
        /// Created in LoginAsync and reused by SetToken for the code-for-token exchange; null until
        /// LoginAsync gets past discovery setup.
        /// </summary>
        private AuthorizationService _authService;

        private string _secret;

        /// <summary>
        /// Pending login result, replaced on each GetToken call, so SetToken completes only the
        /// most recent login.
        /// </summary>
        private TaskCompletionSource<IDSResult> _tokenSource;

        /// <summary>
        /// ID token from the last token exchange, sent as the hint in the end-session request; null
        /// if no exchange has succeeded yet.
        /// </summary>
        private string _idToken;
        private TaskCompletionSource<IDSResult> _tokenEndSessionSource;

        public async Task<IDSResult> LoginAsync(IIDSSettingsProvider settings)
        {
            // The flow needs the main activity to launch intents; any other navigator gives Failed
            // before any field is touched.
            var ma = ServiceRegistry.RequestService<IFormNavigator>() as MainActivity;

            if (ma == null)
            {
                return IDSResult.Failed;
            }

            try
            {

                var appConfiguration = new AppAuthConfiguration.Builder()
                .SetBrowserMatcher(new BrowserWhitelist(VersionedBrowserMatcher.ChromeCustomTab)).Build();

                _secret = settings.IdentityServerSecret;
                _authService = new AuthorizationService(ma, appConfiguration);

                // Discovery uses the configured identity server URL; a network or parse failure is
                // caught below and returns Failed.
                AuthorizationServiceConfiguration config = await AuthorizationServiceConfiguration.FetchFromUrlAsync(AUri.Uri.Parse(settings.IdentityServerUrl));

                // The openid scope is needed to receive an ID token; it is added to the settings'
                // own list, so the caller's settings object is changed too.
                if (!settings.IdentityServerScopes.Contains("openid"))
                {
                    settings.IdentityServerScopes.Add("openid");
                }

                // Example: scopes ["profile", "api"] become ["profile", "api", "openid"] and then
                // the string "profile api openid".
                var authScopes = string.Join(" ", settings.IdentityServerScopes);


                var authRequest = new AuthorizationRequest.Builder(
                        config,
                        settings.IdentityServerClient, // the client ID, typically pre-registered and static
                        ResponseTypeValues.Code,   // the response_type value: we want a code
                        AUri.Uri.Parse("mobilestar.auth:/openidconnect"))       // the redirect URI to which the auth response is sent
                    .SetScope(authScopes)              // the scope being requested
                    .Build();

                // This completes only once SetToken sets a result for the source created in
                // GetToken.
                var result = await GetToken(ma, authRequest, config.DiscoveryDoc);
                return result;
            }
            catch (Exception ex)
            {
                Log.Debug("fluid", ex.StackTrace);
                return IDSResult.Failed;
            }
        }

        public async Task<IDSResult> LogoffAsync(IIDSSettingsProvider settings)
        {
            try
            {
                var ma = ServiceRegistry.RequestService<IFormNavigator>() as MainActivity;

                if (ma == null)
                {
                    return IDSResult.Failed;
                }

                // Created before the intent is launched so that SetSessionEndResult has a source
                // to complete.
                _tokenEndSessionSource = new TaskCompletionSource<IDSResult>();

                // Discovery is fetched again for each logoff, independent of the login
                // configuration.
                var authConfig = await AuthorizationServiceConfiguration.FetchFromUrlAsync(AUri.Uri.Parse(settings.IdentityServerUrl));
                var endSessionRequest = new EndSessionRequest(authConfig, _idToken, AUri.Uri.Parse("mobilestar.auth:/openidconnect"));


                var intent = new AuthorizationService(ma).GetEndSessionRequestIntent(endSessionRequest);
                ma.StartActivityForResult(intent, 6);

                var result = await _tokenEndSessionSource.Task;

                return result;
            }
            catch (Exception ex)
            {
                return IDSResult.Failed;
            }
        }

        /// <summary>
        /// Completes the pending logoff with Error taken from hasError; LogoffAsync must have run
        /// first, because it creates the source.
        /// </summary>
        public void SetSessionEndResult(bool hasError)
        {
            _tokenEndSessionSource.SetResult(new IDSResult() { Error = hasError });
        }

        private Task<IDSResult> GetToken(MainActivity ma, AuthorizationRequest authRequest, AuthorizationServiceDiscovery discovery)
        {
            // A fresh source is created for each call; the returned task finishes when SetToken
            // sets its result.
            _tokenSource = new TaskCompletionSource<IDSResult>();

            var intent = _authService.GetAuthorizationRequestIntent(authRequest);
            ma.StartActivityForResult(intent, 5);
            
            return _tokenSource.Task;
        }

        /// <summary>
        /// Exchanges the authorization code in the response for tokens and completes the pending
        /// login. A null response means no authorization came back and is reported as Cancelled.
        /// Exceptions raised during the exchange become Failed instead of propagating to the
        /// caller.
        /// </summary>
        public async Task SetToken(AuthorizationResponse response)
        {
            try
            {
                if (response == null)
                {
                    _tokenSource.SetResult(IDSResult.Cancelled);
                    return;
                }
                var di = ServiceRegistry.RequestService<IDeviceInfoService>();

                // The device serial is sent as the acr_values parameter; for example, serial
                // ABC123 gives "device_id:ABC123".
                var trustLevel = "device_id:" + di.SerialNumber;

                var parameters = new Dictionary<string, string>()
                {
                    { "acr_values", trustLevel}
                };

                // Authenticates the client to the token endpoint with HTTP Basic, using the secret
                // stored by LoginAsync.
                var auth = new ClientSecretBasic(_secret);

                var tr = await _authService.PerformTokenRequestAsync(response.CreateTokenExchangeRequest(parameters), auth);

                _idToken = tr.IdToken;

                // AccessTokenExpirationTime is an absolute epoch time in milliseconds. Subtracting
                // the current time and dividing by 1000 gives the seconds left: an expiry
                // 3,600,000 ms from now yields 3600, and no expiry yields 0.
                var tokenResponse = new OAuth2Token()
                {
                    access_token = tr.AccessToken,
                    refresh_token = tr.RefreshToken,
                    expires_in = tr.AccessTokenExpirationTime == null ? 0 : (int)((tr.AccessTokenExpirationTime.LongValue() - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()) / 1000),
                    scope = tr.Scope,
                    token_type = tr.TokenType
                };

                _tokenSource.SetResult(new IDSResult(tokenResponse));
            }
            catch (AggregateException)
            {
                _tokenSource.SetResult(IDSResult.Failed);
            }
            catch (Exception ex)
            {
                _tokenSource.SetResult(IDSResult.Failed);
            }
        }
    }
}
