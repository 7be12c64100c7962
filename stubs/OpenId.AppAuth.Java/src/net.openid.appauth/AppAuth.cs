// Stand-in for the Java classes of net.openid.appauth (OpenId AppAuth): configuration, requests, responses and the service, handing sign-in to the authority.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Java.Interop.StandIn;
using net.openid.appauth.browser;
using OpenIdSignIn;

namespace net.openid.appauth.browser
{
    public interface BrowserMatcher
    {
        bool matches(BrowserDescriptor descriptor);
    }

    public sealed class BrowserDescriptor
    {
        internal string packageName;
        internal bool useCustomTab;
    }

    public sealed class VersionedBrowserMatcher : BrowserMatcher
    {
        public static readonly VersionedBrowserMatcher CHROME_CUSTOM_TAB = new VersionedBrowserMatcher("com.android.chrome", true);

        readonly string packageName;
        readonly bool customTab;

        VersionedBrowserMatcher(string packageName, bool customTab)
        {
            this.packageName = packageName;
            this.customTab = customTab;
        }

        public bool matches(BrowserDescriptor descriptor) => descriptor.packageName == packageName && descriptor.useCustomTab == customTab;
    }

    public sealed class BrowserWhitelist : BrowserMatcher
    {
        readonly BrowserMatcher[] matchers;

        public BrowserWhitelist(object[] matchers)
        {
            this.matchers = matchers.Cast<BrowserMatcher>().ToArray();
        }

        public bool matches(BrowserDescriptor descriptor) => matchers.Any(m => m.matches(descriptor));
    }
}

namespace net.openid.appauth
{
    public sealed class AppAuthConfiguration
    {
        readonly BrowserMatcher browserMatcher;

        AppAuthConfiguration(BrowserMatcher browserMatcher)
        {
            this.browserMatcher = browserMatcher;
        }

        public sealed class Builder
        {
            BrowserMatcher browserMatcher;

            public Builder setBrowserMatcher(BrowserMatcher matcher)
            {
                browserMatcher = matcher;
                return this;
            }

            public AppAuthConfiguration build() => new AppAuthConfiguration(browserMatcher);
        }
    }

    public sealed class AuthorizationServiceDiscovery
    {
        internal readonly string issuer;

        internal AuthorizationServiceDiscovery(string issuer)
        {
            this.issuer = issuer;
        }
    }

    public sealed class AuthorizationServiceConfiguration
    {
        const string Fetched = "(Lnet/openid/appauth/AuthorizationServiceConfiguration;Lnet/openid/appauth/AuthorizationException;)V";

        public readonly AuthorizationServiceDiscovery discoveryDoc;
        internal readonly string issuer;

        AuthorizationServiceConfiguration(string issuer)
        {
            this.issuer = issuer;
            discoveryDoc = new AuthorizationServiceDiscovery(issuer);
        }

        /// <summary>The discovery of the issuer at the URL: the in-process authority serves every issuer.</summary>
        public static void fetchFromUrl(Android.Net.Uri openIdConnectDiscoveryUri, object callback) =>
            JavaVM.Call(callback, "onFetchConfigurationCompleted", Fetched, new AuthorizationServiceConfiguration(openIdConnectDiscoveryUri.ToString()), null);
    }

    public static class ResponseTypeValues
    {
        public const string CODE = "code";
    }

    public sealed class AuthorizationRequest
    {
        internal readonly AuthorizationServiceConfiguration configuration;
        internal readonly string clientId;
        internal readonly string redirectUri;
        internal readonly string scope;

        AuthorizationRequest(AuthorizationServiceConfiguration configuration, string clientId, string redirectUri, string scope)
        {
            this.configuration = configuration;
            this.clientId = clientId;
            this.redirectUri = redirectUri;
            this.scope = scope;
        }

        public sealed class Builder
        {
            readonly AuthorizationServiceConfiguration configuration;
            readonly string clientId;
            readonly string redirectUri;
            string scope;

            public Builder(AuthorizationServiceConfiguration configuration, string clientId, string responseType, Android.Net.Uri redirectUri)
            {
                if (responseType != ResponseTypeValues.CODE)
                    throw new ArgumentException("Only the code flow is supported.", nameof(responseType));
                this.configuration = configuration;
                this.clientId = clientId;
                this.redirectUri = redirectUri.ToString();
            }

            public Builder setScope(string value)
            {
                scope = value;
                return this;
            }

            public AuthorizationRequest build() => new AuthorizationRequest(configuration, clientId, redirectUri, scope);
        }
    }

    public sealed class EndSessionRequest
    {
        internal readonly AuthorizationServiceConfiguration configuration;
        internal readonly string idTokenHint;
        internal readonly string postLogoutRedirectUri;

        public EndSessionRequest(AuthorizationServiceConfiguration configuration, string idTokenHint, Android.Net.Uri postLogoutRedirectUri)
        {
            this.configuration = configuration;
            this.idTokenHint = idTokenHint;
            this.postLogoutRedirectUri = postLogoutRedirectUri?.ToString();
        }
    }

    public sealed class AuthorizationException : Exception
    {
        public const int TYPE_OAUTH_AUTHORIZATION_ERROR = 1;
        public const int TYPE_OAUTH_TOKEN_ERROR = 2;

        public readonly int type;
        public readonly int code;
        public readonly string error;
        public readonly string errorDescription;
        public readonly Android.Net.Uri errorUri;

        internal AuthorizationException(int type, int code, string error, string errorDescription) : base(error + ": " + errorDescription)
        {
            this.type = type;
            this.code = code;
            this.error = error;
            this.errorDescription = errorDescription;
        }

        public static AuthorizationException fromIntent(Android.Content.Intent data) => SignInAuthority.ResultOf(data) as AuthorizationException;
    }

    public sealed class AuthorizationResponse
    {
        readonly AuthorizationRequest request;
        readonly string authorizationCode;

        internal AuthorizationResponse(AuthorizationRequest request, string authorizationCode)
        {
            this.request = request;
            this.authorizationCode = authorizationCode;
        }

        public static AuthorizationResponse fromIntent(Android.Content.Intent dataIntent) => SignInAuthority.ResultOf(dataIntent) as AuthorizationResponse;

        public TokenRequest createTokenExchangeRequest(IDictionary additionalExchangeParameters) =>
            new TokenRequest(request.clientId, authorizationCode);
    }

    public sealed class TokenRequest
    {
        internal readonly string clientId;
        internal readonly string authorizationCode;

        internal TokenRequest(string clientId, string authorizationCode)
        {
            this.clientId = clientId;
            this.authorizationCode = authorizationCode;
        }
    }

    public sealed class TokenResponse
    {
        public readonly string idToken;
        public readonly string accessToken;
        public readonly string refreshToken;
        public readonly string scope;
        public readonly string tokenType = "Bearer";
        public readonly Java.Lang.Long accessTokenExpirationTime;

        internal TokenResponse(string idToken, string accessToken, string refreshToken, string scope, long accessTokenExpirationTime)
        {
            this.idToken = idToken;
            this.accessToken = accessToken;
            this.refreshToken = refreshToken;
            this.scope = scope;
            this.accessTokenExpirationTime = new Java.Lang.Long(accessTokenExpirationTime);
        }
    }

    public interface ClientAuthentication
    {
        IDictionary getRequestHeaders(string clientId);

        IDictionary getRequestParameters(string clientId);
    }

    public sealed class ClientSecretBasic : ClientAuthentication
    {
        readonly string clientSecret;

        public ClientSecretBasic(string clientSecret)
        {
            this.clientSecret = clientSecret;
        }

        public IDictionary getRequestHeaders(string clientId) => new Dictionary<object, object>
        {
            ["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(Uri.EscapeDataString(clientId) + ":" + Uri.EscapeDataString(clientSecret))),
        };

        public IDictionary getRequestParameters(string clientId) => null;
    }

    public sealed class AuthorizationService
    {
        const string Completed = "(Lnet/openid/appauth/TokenResponse;Lnet/openid/appauth/AuthorizationException;)V";

        public AuthorizationService(Android.Content.Context context)
        {
        }

        public AuthorizationService(Android.Content.Context context, AppAuthConfiguration clientConfiguration)
        {
        }

        /// <summary>The intent that opens the sign-in page in the browser; the authority holds the request until the person answers.</summary>
        public Android.Content.Intent getAuthorizationRequestIntent(AuthorizationRequest request) => SignInAuthority.BeginAuthorization(request);

        public Android.Content.Intent getEndSessionRequestIntent(EndSessionRequest request) => SignInAuthority.BeginEndSession(request);

        public void performTokenRequest(TokenRequest request, ClientAuthentication clientAuthentication, object callback)
        {
            TokenResponse response = null;
            AuthorizationException error = null;
            try
            {
                response = SignInAuthority.Exchange(request);
            }
            catch (AuthorizationException e)
            {
                error = e;
            }
            JavaVM.Call(callback, "onTokenRequestCompleted", Completed, response, error);
        }
    }
}
