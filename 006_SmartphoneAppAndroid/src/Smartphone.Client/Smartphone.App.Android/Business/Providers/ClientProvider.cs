/*
 * Supplies HTTP clients: each GetClient call builds a new HttpClient with default settings, which
 * the caller then owns.
 */
#region Using Statements

using System.Net.Http;
using Smartphone.Core;
using Smartphone.Core.Framework;

#endregion

namespace Smartphone.App.Android.Business.Providers
{
    public class ClientProvider : IClientProvider
    {
        #region IClientProvider Implementation

        public HttpClient GetClient()
        {
            HttpClient client = new HttpClient();
            return client;
        }

        #endregion
    }
}
