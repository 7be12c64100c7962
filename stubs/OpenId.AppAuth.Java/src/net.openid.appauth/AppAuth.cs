// Stand-in for the Java classes of net.openid.appauth (OpenId AppAuth): configuration, requests, responses and the service, over HTTP to the identity provider and its pages in the browser.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;
using Java.Interop.StandIn;
using net.openid.appauth.browser;

[assembly: JavaLibrary]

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
        internal readonly string authorizationEndpoint;
        internal readonly string tokenEndpoint;
        internal readonly string endSessionEndpoint;

        AuthorizationServiceConfiguration(JsonNode discovery)
        {
            discoveryDoc = new AuthorizationServiceDiscovery((string)discovery["issuer"]);
            authorizationEndpoint = (string)discovery["authorization_endpoint"];
            tokenEndpoint = (string)discovery["token_endpoint"];
            endSessionEndpoint = (string)discovery["end_session_endpoint"];
        }

        /// <summary>The discovery document at the URL, fetched from the identity provider; a failed fetch completes with a network error.</summary>
        public static void fetchFromUrl(Android.Net.Uri openIdConnectDiscoveryUri, object callback)
        {
            AuthorizationServiceConfiguration configuration = null;
            AuthorizationException error = null;
            try
            {
                var response = AuthorizationService.http.Send(new HttpRequestMessage(HttpMethod.Get, openIdConnectDiscoveryUri.ToString())).EnsureSuccessStatusCode();
                configuration = new AuthorizationServiceConfiguration(JsonNode.Parse(response.Content.ReadAsStream()));
            }
            catch (HttpRequestException e)
            {
                error = new AuthorizationException(AuthorizationException.TYPE_GENERAL_ERROR, 3, "network_error", e.Message);
            }
            JavaVM.Call(callback, "onFetchConfigurationCompleted", Fetched, configuration, error);
        }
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
        public const int TYPE_GENERAL_ERROR = 0;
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

        /// <summary>The error of the redirect the browser returned (its error and error_description), or null.</summary>
        public static AuthorizationException fromIntent(Android.Content.Intent data)
        {
            var query = AuthorizationService.Query(data);
            return query["error"] == null ? null : new AuthorizationException(TYPE_OAUTH_AUTHORIZATION_ERROR, 1001, query["error"], query["error_description"]);
        }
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

        /// <summary>The code of the redirect the browser returned, for the request waiting in the browser, or null.</summary>
        public static AuthorizationResponse fromIntent(Android.Content.Intent dataIntent)
        {
            var code = AuthorizationService.Query(dataIntent)["code"];
            return code == null || AuthorizationService.pending == null ? null : new AuthorizationResponse(AuthorizationService.pending, code);
        }

        public TokenRequest createTokenExchangeRequest(IDictionary additionalExchangeParameters) =>
            new TokenRequest(request.configuration, request.clientId, request.redirectUri, authorizationCode);
    }

    public sealed class TokenRequest
    {
        internal readonly AuthorizationServiceConfiguration configuration;
        internal readonly string clientId;
        internal readonly string redirectUri;
        internal readonly string authorizationCode;

        internal TokenRequest(AuthorizationServiceConfiguration configuration, string clientId, string redirectUri, string authorizationCode)
        {
            this.configuration = configuration;
            this.clientId = clientId;
            this.redirectUri = redirectUri;
            this.authorizationCode = authorizationCode;
        }
    }

    public sealed class TokenResponse
    {
        public readonly string idToken;
        public readonly string accessToken;
        public readonly string refreshToken;
        public readonly string scope;
        public readonly string tokenType;
        public readonly Java.Lang.Long accessTokenExpirationTime;

        /// <summary>The token endpoint's answer; the access token expires expires_in seconds from now.</summary>
        internal TokenResponse(JsonNode json)
        {
            idToken = (string)json["id_token"];
            accessToken = (string)json["access_token"];
            refreshToken = (string)json["refresh_token"];
            scope = (string)json["scope"];
            tokenType = (string)json["token_type"];
            accessTokenExpirationTime = new Java.Lang.Long(DateTimeOffset.UtcNow.AddSeconds((int)json["expires_in"]).ToUnixTimeMilliseconds());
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

        internal static readonly HttpClient http = new HttpClient();

        /// <summary>The sign-in waiting in the browser, whose redirect comes back to the app.</summary>
        internal static AuthorizationRequest pending;

        public AuthorizationService(Android.Content.Context context)
        {
        }

        public AuthorizationService(Android.Content.Context context, AppAuthConfiguration clientConfiguration)
        {
        }

        /// <summary>The intent that opens the provider's sign-in page in the browser; the request waits for the browser's redirect.</summary>
        public Android.Content.Intent getAuthorizationRequestIntent(AuthorizationRequest request)
        {
            pending = request;
            return Browse(request.configuration.authorizationEndpoint, ("response_type", ResponseTypeValues.CODE), ("client_id", request.clientId), ("redirect_uri", request.redirectUri), ("scope", request.scope));
        }

        public Android.Content.Intent getEndSessionRequestIntent(EndSessionRequest request) =>
            Browse(request.configuration.endSessionEndpoint, ("id_token_hint", request.idTokenHint), ("post_logout_redirect_uri", request.postLogoutRedirectUri));

        /// <summary>Posts the code to the provider's token endpoint, with the client's authentication headers, and completes with its answer.</summary>
        public void performTokenRequest(TokenRequest request, ClientAuthentication clientAuthentication, object callback)
        {
            var form = new Dictionary<string, string> { ["grant_type"] = "authorization_code", ["code"] = request.authorizationCode, ["redirect_uri"] = request.redirectUri, ["client_id"] = request.clientId };
            var post = new HttpRequestMessage(HttpMethod.Post, request.configuration.tokenEndpoint) { Content = new FormUrlEncodedContent(form) };
            foreach (DictionaryEntry header in clientAuthentication.getRequestHeaders(request.clientId) ?? new Hashtable())
                post.Headers.TryAddWithoutValidation((string)header.Key, (string)header.Value);
            TokenResponse response = null;
            AuthorizationException error = null;
            try
            {
                var answer = http.Send(post);
                var json = JsonNode.Parse(answer.Content.ReadAsStream());
                if (answer.IsSuccessStatusCode)
                    response = new TokenResponse(json);
                else
                    error = new AuthorizationException(AuthorizationException.TYPE_OAUTH_TOKEN_ERROR, 2002, (string)json["error"], (string)json["error_description"]);
            }
            catch (HttpRequestException e)
            {
                error = new AuthorizationException(AuthorizationException.TYPE_GENERAL_ERROR, 3, "network_error", e.Message);
            }
            JavaVM.Call(callback, "onTokenRequestCompleted", Completed, response, error);
        }

        static Android.Content.Intent Browse(string page, params (string Name, string Value)[] query) =>
            new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(page + "?"
                + string.Join("&", query.Where(q => q.Value != null).Select(q => q.Name + "=" + Uri.EscapeDataString(q.Value)))));

        /// <summary>The query of the redirect that the browser returned in the result intent.</summary>
        internal static System.Collections.Specialized.NameValueCollection Query(Android.Content.Intent data) =>
            HttpUtility.ParseQueryString(data.Data == null ? string.Empty : new Uri(data.Data.ToString()).Query);
    }
}
