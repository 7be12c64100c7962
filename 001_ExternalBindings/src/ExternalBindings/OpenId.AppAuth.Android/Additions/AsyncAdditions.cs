using System;
using System.Threading.Tasks;

namespace OpenId.AppAuth {
	public partial class AuthorizationServiceConfiguration {
		// Fetches the discovery document and completes with the configuration it describes.
		public static Task<AuthorizationServiceConfiguration> FetchFromUrlAsync (global::Android.Net.Uri openIdConnectDiscoveryUri)
		{
			var callback = new RetrieveConfigurationCallback ();
			FetchFromUrl (openIdConnectDiscoveryUri, callback);
			return callback.Task;
		}

		sealed class RetrieveConfigurationCallback : Java.Lang.Object, IRetrieveConfigurationCallback {
			readonly TaskCompletionSource<AuthorizationServiceConfiguration> source = new TaskCompletionSource<AuthorizationServiceConfiguration> ();

			public Task<AuthorizationServiceConfiguration> Task => source.Task;

			public void OnFetchConfigurationCompleted (AuthorizationServiceConfiguration serviceConfiguration, AuthorizationException ex)
			{
				if (ex != null)
					source.SetException (ex);
				else
					source.SetResult (serviceConfiguration);
			}
		}
	}

	public partial class AuthorizationService {
		// Exchanges the request at the token endpoint and completes with the token response.
		public Task<TokenResponse> PerformTokenRequestAsync (TokenRequest request, IClientAuthentication clientAuthentication)
		{
			var callback = new TokenResponseCallback ();
			PerformTokenRequest (request, clientAuthentication, callback);
			return callback.Task;
		}

		sealed class TokenResponseCallback : Java.Lang.Object, ITokenResponseCallback {
			readonly TaskCompletionSource<TokenResponse> source = new TaskCompletionSource<TokenResponse> ();

			public Task<TokenResponse> Task => source.Task;

			public void OnTokenRequestCompleted (TokenResponse response, AuthorizationException ex)
			{
				if (ex != null)
					source.SetException (ex);
				else
					source.SetResult (response);
			}
		}
	}
}
