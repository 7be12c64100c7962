// Stand-in for the identity provider behind AppAuth's browser sign-in: an in-process authority that the host runner answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using net.openid.appauth;

[assembly: Java.Interop.StandIn.JavaLibrary]

namespace OpenIdSignIn
{
    public static class SignInAuthority
    {
        static readonly object gate = new object();
        static readonly ConditionalWeakTable<Android.Content.Intent, object> results = new ConditionalWeakTable<Android.Content.Intent, object>();
        static readonly Dictionary<string, (AuthorizationRequest request, string subject)> codes = new Dictionary<string, (AuthorizationRequest, string)>();
        static AuthorizationRequest pending;
        static bool endSessionPending;

        /// <summary>The person at the sign-in page signs in: the result intent carries the authorisation code for the waiting request.</summary>
        public static Android.Content.Intent Approve(string subject)
        {
            lock (gate)
            {
                var request = pending ?? throw new InvalidOperationException("No sign-in is waiting.");
                pending = null;
                var code = NewSecret();
                codes[code] = (request, subject);
                return Result(new AuthorizationResponse(request, code));
            }
        }

        /// <summary>The person declines the sign-in (or the end of the session): the result intent carries access_denied.</summary>
        public static Android.Content.Intent Deny()
        {
            lock (gate)
            {
                pending = null;
                endSessionPending = false;
                return Result(new AuthorizationException(AuthorizationException.TYPE_OAUTH_AUTHORIZATION_ERROR, 1001, "access_denied", "The user declined."));
            }
        }

        /// <summary>The waiting end of session completes: the result intent carries no error.</summary>
        public static Android.Content.Intent EndSession()
        {
            lock (gate)
            {
                if (!endSessionPending)
                    throw new InvalidOperationException("No end of session is waiting.");
                endSessionPending = false;
                return new Android.Content.Intent();
            }
        }

        /// <summary>The sign-in page of the issuer, opened in the browser; the request waits for the person's answer.</summary>
        internal static Android.Content.Intent BeginAuthorization(AuthorizationRequest request)
        {
            lock (gate)
                pending = request;
            return Browse(request.configuration.issuer, "authorize", ("response_type", ResponseTypeValues.CODE), ("client_id", request.clientId), ("redirect_uri", request.redirectUri), ("scope", request.scope));
        }

        /// <summary>The end-of-session page of the issuer, opened in the browser.</summary>
        internal static Android.Content.Intent BeginEndSession(EndSessionRequest request)
        {
            lock (gate)
                endSessionPending = true;
            return Browse(request.configuration.issuer, "endsession", ("id_token_hint", request.idTokenHint), ("post_logout_redirect_uri", request.postLogoutRedirectUri));
        }

        static Android.Content.Intent Browse(string issuer, string page, params (string Name, string Value)[] query) =>
            new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(issuer.TrimEnd('/') + "/" + page + "?"
                + string.Join("&", query.Where(q => q.Value != null).Select(q => q.Name + "=" + Uri.EscapeDataString(q.Value)))));

        internal static object ResultOf(Android.Content.Intent intent) => results.TryGetValue(intent, out var result) ? result : null;

        /// <summary>The token endpoint: a code it issued, once, for the same client, gives tokens for the signed-in subject.</summary>
        internal static TokenResponse Exchange(TokenRequest request)
        {
            lock (gate)
            {
                if (!codes.Remove(request.authorizationCode, out var grant) || grant.request.clientId != request.clientId)
                    throw new AuthorizationException(AuthorizationException.TYPE_OAUTH_TOKEN_ERROR, 2002, "invalid_grant", "The code is unknown or was used.");
                var claims = $"{{\"iss\":\"{grant.request.configuration.issuer}\",\"sub\":\"{grant.subject}\",\"aud\":\"{request.clientId}\"}}";
                var idToken = Base64Url("{\"alg\":\"none\"}") + "." + Base64Url(claims) + ".";
                return new TokenResponse(idToken, NewSecret(), NewSecret(), grant.request.scope, DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeMilliseconds());
            }
        }

        static Android.Content.Intent Result(object result)
        {
            var intent = new Android.Content.Intent();
            results.Add(intent, result);
            return intent;
        }

        static string NewSecret() => Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant();

        static string Base64Url(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }
}
