/*
 * Stores a value in the device keychain through the registered keychain provider. The key is
 * either the application id followed by "Password" or the result of KeyGenerator, and the value
 * comes from ValueGenerator as a string. With no provider, an empty key or a null value, nothing
 * is saved, and the handler still returns true.
 */
using System;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class SaveKeychainValueHandler : SharedActionHandler
    {
        public bool UseAppNameAsKey { get; set; }
        public Handlers.MessagingHandlers.Helpers.IPropertyGenerator KeyGenerator { get; set; }
        public Handlers.MessagingHandlers.Helpers.IPropertyGenerator ValueGenerator { get; set;  }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var keychainService = ServiceRegistry.RequestService<IKeychainProvider>();
            if (keychainService != null)
            {
                string key = null;
                if (UseAppNameAsKey)
                {
                    var generator = new Handlers.MessagingHandlers.Helpers.DefaultValuePropertyGenerator { ValueType = DefaultValueType.ApplicationId };
                    var appId = context.GetValue(generator);
                    // For example, an application id of abc gives the key abcPassword.
                    key = $"{appId}Password";
                }
                else
                {
                    var keyVal = context.GetValue(KeyGenerator);
                    // A null generator result leaves the key null, which skips the save.
                    if (keyVal != null)
                        key = keyVal.ToString();
                }
                var val = context.GetValue(ValueGenerator);
                if (!string.IsNullOrEmpty(key) && val != null)
                    keychainService.SaveKeychainValue(key, val.ToString());
            }
            return Task.FromResult(true);
        }
    }
}
