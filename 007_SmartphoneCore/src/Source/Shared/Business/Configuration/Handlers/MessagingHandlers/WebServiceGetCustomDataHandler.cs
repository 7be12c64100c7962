/*
 * Fetches JSON from a configurable web service with a GET request and stores the result in the
 * context bag, with pluggable authentication. First the Authenticator authenticates. The URL is
 * then built from Url, query Parameters and UrlTokens, and the request is created. The
 * Authenticator attaches its credentials, custom headers are added, and the request runs through a
 * client created for BaseUrl. The status code and the content, optionally narrowed by a JSON path,
 * are written to the bag. The authenticator classes below attach either a fixed value or one read
 * from the process property bag; the OAuth variant first calls an auth endpoint.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.SAL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    public class WebServiceGetCustomDataHandler : SharedActionHandler
    {
        public WebServiceGetCustomDataHandler()
        {
            // Parameters starts empty because SharedHandlerImpl calls Any() on it without a null
            // check.
            Parameters = new List<Tuple<string, string, string>>();
        }

        public string BaseUrl { get; set; }
        public string Url { get; set; }
        public List<Tuple<string, bool, IPropertyGenerator>> UrlTokens { get; set; }
        public bool DoNotEscapeUrlParams { get; set; }
        public string ResultProperty { get; set; }
        public string StatusCodeProperty { get; set; }
        public string ResultPath { get; set; }
        public ICustomWebServiceAuthenticator Authenticator { get; set; }
        public List<Tuple<string, string>> CustomHeaders { get; set; }
        /// <summary>
        /// Each entry is (name, literal value, context property name). A non-empty literal is used;
        /// otherwise the named property is read.
        /// </summary>
        public List<Tuple<string, string, string>> Parameters { get; set; }
        public string ContentType { get; set; }
        public bool SuppressDefaultMediaType { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // The authenticator's BaseUrl is overwritten with this handler's BaseUrl before it
            // authenticates.
            if(Authenticator != null)
            {
                Authenticator.BaseUrl = this.BaseUrl;
                await Authenticator.Authenticate(context.CurrentProcess);
            }

            var sb = new StringBuilder(Url);

            // For example, Url "items" with ("q","a b",null) and ("page",null,"Page"), where Page
            // holds 2, builds "items?q=a%20b&page=2&", and the trailing "&" is trimmed below.
            if (Parameters.Any())
            {
                sb.Append("?");
                foreach (var parameter in Parameters)
                {
                    sb.Append(parameter.Item1);
                    sb.Append("=");
                    if (!string.IsNullOrEmpty(parameter.Item2))
                        sb.Append(Uri.EscapeDataString(parameter.Item2));
                    else
                    {
                        // A missing property still leaves "name=" in the query, so that parameter
                        // is sent with an empty value.
                        var p = context.GetProperty(parameter.Item3, ContextSource);
                        if (p != null)
                            sb.Append(Uri.EscapeDataString(p.ToString()));
                    }
                    sb.Append("&");
                }
            }

            // With no parameters nothing was appended, so the url equals Url.
            var url = sb.ToString().TrimEnd('&');

            // Tokens are substituted into the assembled URL after the query string has been
            // appended.
            if (UrlTokens != null && UrlTokens.Any())
            {
                url = MessageHelpers.ReplaceUrlTokens(url, UrlTokens, context, false, !DoNotEscapeUrlParams);
            }

            var request = new RestRequest(url, HttpMethod.Get, "application/json") { SuppressDefaultMediaType = SuppressDefaultMediaType };
            if (!string.IsNullOrEmpty(ContentType))
                request.ContentType = ContentType;

            // Credentials are attached to the finished request, using whatever Authenticate
            // stored, such as values in the process bag.
            if (Authenticator != null)
                Authenticator.AddAuth(request, context.CurrentProcess);

            if (CustomHeaders != null)
            {
                foreach (var h in CustomHeaders)
                {
                    request.AddHeader(h.Item1, h.Item2);
                }
            }

            var engine = ServiceRegistry.RequireService<IRestClientFactory>();

            // A new client is created for BaseUrl on every execution.
            var response = await engine.CreateNew(BaseUrl).ExecuteAsync(request);

            // The status code is stored whenever StatusCodeProperty is set, independently of
            // whether there is any content.
            if (!string.IsNullOrEmpty(StatusCodeProperty))
            {
                context.UpdateBag(UpdateSource, StatusCodeProperty, response.StatusCode);
            }

            // An empty body leaves ResultProperty untouched, so an earlier value in the bag
            // survives.
            if (response != null && !string.IsNullOrEmpty(response.Content))
            {
                // JToken.Parse throws on content that is not JSON, and that exception leaves the
                // handler.
                var jToken = JToken.Parse(response.Content);
                // SelectToken returns null when the path matches nothing, and null is then stored.
                if (!string.IsNullOrEmpty(ResultPath))
                    jToken = jToken.SelectToken(ResultPath);

                // Scalars are stored as strings, so {"count":5} with ResultPath "count" stores
                // "5". Objects and arrays are stored as a JToken.
                if (jToken is JValue)
                    context.UpdateBag(UpdateSource, ResultProperty, jToken.Value<string>());
                else
                    context.UpdateBag(UpdateSource, ResultProperty, jToken);
            }

            return true;
        }
    }

    /// <summary>
    /// Sends the fixed Token as a Bearer Authorization header. Authenticate does nothing and
    /// reports success, and BaseUrl and AuthUrl are not read.
    /// </summary>
    public class BearerCustomWebServiceAuthenticator : ICustomWebServiceAuthenticator
    {
        public string BaseUrl { get; set; }
        public string AuthUrl { get; set; }
        public string Token { get; set; }

        public Task<bool> Authenticate(IProcessBase process)
        {
            return Task.FromResult(true);
        }

        public void AddAuth(IRestRequest client, IProcessBase process)
        {
            client.Authentication = new AuthenticationHeader("Bearer", Token);
        }
    }

    public class BearerPropertyWebServiceAuthenticator : ICustomWebServiceAuthenticator
    {
        public string BaseUrl { get; set; }
        public string AuthUrl { get; set; }
        public string PropertyName { get; set; }

        public Task<bool> Authenticate(IProcessBase process)
        {
            return Task.FromResult(true);
        }

        public void AddAuth(IRestRequest client, IProcessBase process)
        {
            // The token is read from the process bag when the request is prepared; a null value
            // adds no header.
            var prop = process.PropertyBag[PropertyName];
            if (prop != null)
                client.Authentication = new AuthenticationHeader("Bearer", prop.ToString());
        }
    }

    /// <summary>
    /// Sends the process bag value named PropertyName under the Basic scheme, exactly as stored. No
    /// header is added when the value is null.
    /// </summary>
    public class BasicPropertyWebServiceAuthenticator : ICustomWebServiceAuthenticator
    {
        public string BaseUrl { get; set; }
        public string AuthUrl { get; set; }
        public string PropertyName { get; set; }

        public Task<bool> Authenticate(IProcessBase process)
        {
            return Task.FromResult(true);
        }

        public void AddAuth(IRestRequest client, IProcessBase process)
        {
            var prop = process.PropertyBag[PropertyName];
            if (prop != null)
                client.Authentication = new AuthenticationHeader("Basic", prop.ToString());
        }
    }

    /// <summary>
    /// Adds a header named HeaderName carrying the fixed Token; no Authorization header is set.
    /// </summary>
    public class SimpleHeaderCustomWebServiceAuthenticator : ICustomWebServiceAuthenticator
    {
        public string BaseUrl { get; set; }
        public string AuthUrl { get; set; }
        public string Token { get; set; }
        public string HeaderName { get; set; }

        public Task<bool> Authenticate(IProcessBase process)
        {
            return Task.FromResult(true);
        }

        public void AddAuth(IRestRequest client, IProcessBase process)
        {
            client.AddHeader(HeaderName, Token);
        }
    }

    public class SimpleHeaderPropertyCustomWebServiceAuthenticator : ICustomWebServiceAuthenticator
    {
        public string BaseUrl { get; set; }
        public string AuthUrl { get; set; }
        public string PropertyName { get; set; }
        public string HeaderName { get; set; }

        public Task<bool> Authenticate(IProcessBase process)
        {
            return Task.FromResult(true);
        }

        public void AddAuth(IRestRequest client, IProcessBase process)
        {
            // The header value comes from the process bag at request time and is skipped when
            // null.
            var prop = process.PropertyBag[PropertyName];
            if (prop != null)
                client.AddHeader(HeaderName, prop.ToString());
        }
    }

    /// <summary>
    /// Calls an auth endpoint before each request and copies selected values from the JSON reply
    /// into the process property bag. AddAuth then sends the value named by
    /// AuthenticationPropertyName under the AuthType scheme.
    /// </summary>
    public class OAuthCustomWebServiceAuthenticator : ICustomWebServiceAuthenticator
    {
        public OAuthCustomWebServiceAuthenticator()
        {
            ResultParams = new List<Tuple<string, string>>();
            ContentTypes = new List<string>();
            AuthParams = new List<Tuple<string, string>>();
        }

        public string BaseUrl { get; set; }
        public string AuthUrl { get; set; }
        public string AuthKeyProperty { get; set; }
        public string AuthHeaderType { get; set; }
        public string AuthType { get; set; }
        public List<Tuple<string, string>> AuthParams { get; set; }
        public List<string> ContentTypes { get; set; }
        public List<Tuple<string, string>> ResultParams { get; set; }
        public string AuthenticationPropertyName { get; set; }

        public void AddAuth(IRestRequest client, IProcessBase process)
        {
            // Precondition: the named bag property must hold a non-null value when this runs,
            // because ToString is called on it directly.
            client.Authentication = new AuthenticationHeader(AuthType, process.PropertyBag[AuthenticationPropertyName].ToString());
        }

        public async Task<bool> Authenticate(IProcessBase process)
        {
            // The same precondition applies to AuthKeyProperty.
            var authKey = process.PropertyBag[AuthKeyProperty].ToString();
            // The key is encoded as UTF-8 and then Base64, so "id:secret" becomes "aWQ6c2VjcmV0".
            var authCode = Convert.ToBase64String(Encoding.UTF8.GetBytes(authKey));
            // The auth call uses its own client for BaseUrl, which the owning handler sets just
            // before calling Authenticate.
            var client = ServiceRegistry.RequireService<IRestClientFactory>().Create(BaseUrl);
            var request = new XFormRestRequest(AuthUrl);
            request.Authentication = new AuthenticationHeader(AuthHeaderType, authCode);
            foreach (var ct in ContentTypes)
            {
                request.AllowedResponseContentTypes.Add(ct);
            }
            foreach (var p in AuthParams)
            {
                request.AddParameter(p.Item1, p.Item2);
            }
            var response = await client.ExecuteAsync(request);
            // A null parse result skips the ResultParams loop, and the method still returns true.
            var res = response.Content.ParseJsonIgnoreLineInfo();
            if(res != null)
            {
                // Each pair maps a reply field to a bag property. Values are URL-unescaped before
                // they are stored, so "a%2Bb" is stored as "a+b".
                foreach (var p in ResultParams)
                {
                    var value = res.Value<string>(p.Item1);
                    // A null field ends the method with false, but bag entries already written for
                    // earlier pairs remain.
                    if (value == null)
                        return false;
                    var prop = Uri.UnescapeDataString(value);
                    process.PropertyBag.UpdateBag(p.Item2, prop);
                }                
            }
            return true;
        }
    }
}
