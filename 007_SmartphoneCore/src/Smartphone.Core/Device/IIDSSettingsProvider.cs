/*
 * Identity server settings taken by IAuthProvider's LoginAsync and LogoffAsync: URL, client,
 * secret, scopes and token refresh URL.
 */
using System.Collections.Generic;

namespace Smartphone.Core.Device
{
  public interface IIDSSettingsProvider
  {
    string IdentityServerUrl { get; set; }
    string IdentityServerClient { get; set; }
    string IdentityServerSecret { get; set; }
    List<string> IdentityServerScopes { get; set; }
    string IdentityServerTokenRefreshUrl { get; set; }
  }
}
