/*
 * Looks up a value in the registered keychain provider. The key is built either from the
 * application id followed by "Password", or from the value of KeyGenerator. With no keychain
 * service, or an empty key, it returns null.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class KeychainValuePropertyGenerator : PropertyGenerator
	{
		public bool UseAppNameAsKey { get; set; }
		public IPropertyGenerator KeyGenerator { get; set; }

		public override object GetValue(EvaluationContext context)
		{
			var keychainProvider = ServiceRegistry.RequestService<IKeychainProvider>();
			if (keychainProvider != null) {
				string key = null;

				if (UseAppNameAsKey)
				{
					// The application id comes from a default-value generator evaluated through
					// the context, the same path any other generator takes.
					var appGenerator = new DefaultValuePropertyGenerator() { ValueType = DefaultValueType.ApplicationId };
					var appNameVal = context.GetValue(appGenerator);

					// For example, an id of "App" gives the key "AppPassword", and a null id gives
					// just "Password".
					key = string.Format("{0}Password", appNameVal);
				}
				else
				{          
					// A null result from KeyGenerator leaves key null, so nothing is retrieved.
					object keyObj = context.GetValue(KeyGenerator);

					if (keyObj != null)
					{
						key = keyObj.ToString();
					}		    
                }
		    
		    if (!string.IsNullOrEmpty(key))
		    {
				return keychainProvider.RetrieveKeychainValue(key);
		    }
			}

			return null;
		}
	}
}
