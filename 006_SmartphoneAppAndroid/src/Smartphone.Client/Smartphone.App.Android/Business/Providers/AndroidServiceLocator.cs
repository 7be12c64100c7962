/*
 * Resolves services by type for the Android app: only a request for ILocaleRetriever is met, with
 * a new LocaleRetriever each call, and any other type gets null.
 */
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Providers
{
    public class AndroidServiceLocator : IServiceLocator
    {
        #region IServiceLocator implementation

        public T FindInstance<T>() where T : class
        {
            if (typeof(T) == typeof(ILocaleRetriever))
            {
                return new LocaleRetriever() as T;
            }

            return null;
        }

        #endregion
    }
}
