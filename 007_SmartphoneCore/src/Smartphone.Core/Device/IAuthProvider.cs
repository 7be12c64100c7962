using Smartphone.Core.Business.Configuration;
using Smartphone.Core.SAL;
using System.Threading.Tasks;

namespace Smartphone.Core.Device
{
  /// <summary>
  /// Login and logoff both receive the identity server settings as a parameter and return an
  /// IDSResult.
  /// </summary>
  public interface IAuthProvider
  {
    /// <summary>
    /// Login user.
    /// </summary>
    /// <param name="settings">Identity server settings.</param>
    /// <returns>true if login was sucessful, false otherwise.</returns>
    Task<IDSResult> LoginAsync(IIDSSettingsProvider settings);

    /// <summary>
    /// Logoff user.
    /// </summary>
    /// <returns>true if logoff was sucessful, false otherwise.</returns>
    Task<IDSResult> LogoffAsync(IIDSSettingsProvider settings);
  }
}
