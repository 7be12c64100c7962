/*
 * Reports the default Java locale as a hyphenated tag cut to five characters; for example,
 * "en_US_POSIX" becomes "en-US".
 */
using Smartphone.Core.Business.Configuration.Controls;
using System; 

namespace Smartphone.App.Android.Business.Providers {
    public class LocaleRetriever : ILocaleRetriever {
        
        public string LocaleId {
            get {
                string retVal = Java.Util.Locale.Default.ToString().Replace('_', '-');
                if (retVal.Length > 5)
                    retVal = retVal.Substring(0, 5);

                return retVal;
            }
        }
    }
}
