using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	/// <summary>
	/// Checks the keychain for application configuration data like a retained password
	/// </summary>
	public class KeychainValueExistsCondition: ConditionBase
	{
		/// <summary>
		/// Used in cross-hybrid applications to determine whether there is a password stored
		/// with the application id followed by "Password" as its name
		/// </summary>
		public bool UseAppNameAsKey { get; set; }

		public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
		{
			IKeychainProvider secureStore = Smartphone.Core.Framework.ServiceRegistry.RequestService<IKeychainProvider>();
			// Without a keychain provider, the result is false.
			if (secureStore != null)
			{
				if (UseAppNameAsKey)
				{
					// The passed value is ignored here. The key is the application id followed by
					// Password, so an id of MyApp gives MyAppPassword.
					DefaultValuePropertyGenerator gen = new DefaultValuePropertyGenerator { ValueType = DefaultValueType.ApplicationId };
					object appName = context.GetValue(gen);

					value = string.Format("{0}Password", appName);
				}
				else if (value == null)
					return false;

				return secureStore.KeychainValueExists(value.ToString());
			}
			return false;
		}
	}
}
