using System.Threading.Tasks;
using Smartphone.Core.SAL.MessagingObjects;

namespace Smartphone.Core.SAL
{
    /// <summary>
    /// This should be used any time a call is made to an identity provider 
    /// this way if retry is required then the clientkey will be regenerated
    /// </summary>
    public interface IIdentityProvider
    {
        /// <summary>
        /// The token is returned asynchronously as an OAuth2Token.
        /// </summary>
        Task<OAuth2Token> GetAccessToken();
    }
}
