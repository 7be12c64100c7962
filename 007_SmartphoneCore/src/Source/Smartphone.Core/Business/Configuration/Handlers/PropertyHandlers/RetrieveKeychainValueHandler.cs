/*
 * Looks up a key in the keychain service and stores a non-empty result in ResultProperty. The key
 * is either the application id with "Password" appended or the string form of KeyGenerator's
 * value. A missing service, an empty key or an empty result leaves the context unchanged. The
 * handler always reports success.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class RetrieveKeychainValueHandler : SharedActionHandler
    {
        public bool UseAppNameAsKey { get; set; }
        public IPropertyGenerator KeyGenerator { get; set; }
        public string ResultProperty { get; set; }
        
        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var keyChainProvider = ServiceRegistry.RequestService<IKeychainProvider>();
            if(keyChainProvider != null)
            {
                string key = null;
                if(UseAppNameAsKey)
                {
                    var appGenerator = new DefaultValuePropertyGenerator();
                    appGenerator.ValueType = DefaultValueType.ApplicationId;
                    var appName = context.GetValue((IPropertyGenerator)appGenerator);
                    // For example, an application id of "Forms" gives the key "FormsPassword", and
                    // a null id gives just "Password".
                    key = string.Format("{0}Password", appName);
                }
                else
                {
                    var genValue = context.GetValue(KeyGenerator);
                    if(genValue != null)
                    {
                        key = genValue.ToString();
                    }
                }
                if(!string.IsNullOrEmpty(key))
                {
                    // A null or empty result is not written, so any earlier value in
                    // ResultProperty stays.
                    var resultString = keyChainProvider.RetrieveKeychainValue(key);
                    if(!string.IsNullOrEmpty(resultString))
                    {
                        context.UpdateBag(UpdateSource, ResultProperty, resultString);
                    }
                }
            }
            return true;
        }
    }
}
