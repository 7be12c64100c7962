/*
 * Runs the authenticate and de-authenticate flow for providers that call configured URLs with
 * generated parameters. Authenticate and DeAuthenticate each evaluate a list of named parameter
 * generators into a dictionary from name to field type and value. That dictionary goes with
 * AuthUrl or DeAuthUrl to the subclass's PerformAuthentication or PerformDeAuthentication, which
 * decide how the call is made. Authentication values are kept in AuthParamValues, while
 * de-authentication values are dropped after the call. Request preparation, response handling,
 * reset and authorization state are left to subclasses, and Failed is raised only when
 * RaiseAuthFailedEvent is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;

using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.SAL
{
    public abstract class EnvironmentAuthorizationProviderBase : IEnvironmentAuthorizationProvider
    {
        public string BaseUrl { get; set; }

        public string AuthUrl { get; set; }

        public string DeAuthUrl { get; set; }

        /// <summary>
        /// Each entry holds a parameter name, where its value goes (such as header, form field,
        /// body or URL), and the generator that produces the value when Authenticate runs.
        /// </summary>
        public List<Tuple<string, AuthFieldType, IPropertyGenerator>> AuthParams { get; set; }

        public List<Tuple<string, AuthFieldType, IPropertyGenerator>> DeAuthParams { get; set; }

        public abstract string LogonId { get; }

        public abstract string Token { get; }
        
        public virtual void SetAuthenticated(bool isAuthenticated)
        {
        }

        public abstract Task<IRestResponse> PerformAuthentication(string url, Dictionary<string, Tuple<AuthFieldType, object>> authParams);
        /// <summary>
        /// Null until Authenticate runs, then replaced on each call with freshly generated values.
        /// </summary>
        public Dictionary<string, Tuple<AuthFieldType, object>> AuthParamValues { get; private set; }

        public abstract Task<IRestResponse> PerformDeAuthentication(string url, Dictionary<string, Tuple<AuthFieldType, object>> deAuthParams);
        public virtual IRestClient CreateRestClient(string baseUrl, bool noPoisonMessageSupport, string poisonMessageQueueUrl)
        {
            return ServiceRegistry.RequireService<IRestClientFactory>().Create(baseUrl, noPoisonMessageSupport, null, poisonMessageQueueUrl);
        }

        public event EventHandler<AuthenticationFailedEventArgs> Failed;
        public event EventHandler Success;

        public bool RaiseAuthFailedEvent { get; set; }

        public void OnFailed(AuthenticationFailedEventArgs args)
        {
            // Failure notification is opt-in: while RaiseAuthFailedEvent is false, OnFailed
            // returns without raising anything.
            if (!RaiseAuthFailedEvent) return;
            Failed?.Invoke(this, args);
        }

        public void OnSuccess()
        {
            // Passes null as the event args, so handlers must not dereference them.
            Success?.Invoke(this, null);
        }

        public abstract void PrepareRequest(IRestRequest request);

        public abstract Task<IRestResponse<T>> HandleResponse<T>(IRestResponse<T> result, IRestRequest request);
        public abstract Task<IRestResponse> HandleResponse(IRestResponse result, IRestRequest request);

        public abstract void Reset();

        public virtual Task RefreshAuthToken()
        {
            return Task.FromResult(0);
        }

        public Task<IRestResponse> Authenticate()
        {
            // Values are regenerated on every call and stored before PerformAuthentication runs,
            // so the subclass can also read them through AuthParamValues.
            AuthParamValues = BuildParamValuesDictionary(AuthParams);

            return PerformAuthentication(AuthUrl, AuthParamValues);
        }

        public Task<IRestResponse> DeAuthenticate()
        {
            // Null parameters are handled here, since not all authentication providers
            // have the de-authentication step
            var deAuthParamValues = BuildParamValuesDictionary(DeAuthParams);

            // These values stay local and are never written to AuthParamValues, so the last
            // authentication values remain readable there.
            return PerformDeAuthentication(DeAuthUrl, deAuthParamValues);
        }

        public bool IsAuthenticated
        {
            get
            {
                // Computed on each read by the subclass's GetAuthorizationState rather than
                // cached.
                return GetAuthorizationState();
            }
        }
        public abstract bool GetAuthorizationState();

        private Dictionary<string, Tuple<AuthFieldType, object>> BuildParamValuesDictionary(List<Tuple<string, AuthFieldType, IPropertyGenerator>> parameters)
        {
            // Null or empty lists give an empty dictionary, so the Perform methods never receive
            // null.
            if (parameters == null || parameters.Count == 0)
            {
                return new Dictionary<string, Tuple<AuthFieldType, object>>();
            }

            // One default evaluation context serves all parameters, and each generator is
            // evaluated with a null JSON token as input. ToDictionary throws on duplicate names,
            // so names within a list must be unique.
            var context = EvaluationContext.Default();
            return parameters
                .ToDictionary(ap => ap.Item1, ap => new Tuple<AuthFieldType, object>(ap.Item2, context.GetValue(ap.Item3, (JToken)null)));

        }
    }
}
