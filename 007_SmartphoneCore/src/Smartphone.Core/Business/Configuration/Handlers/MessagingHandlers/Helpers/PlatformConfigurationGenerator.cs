/*
 * Reads one platform setting, chosen by ConfigurationValue, from the registered configuration
 * provider. The result is null when no provider is registered, when the choice is None, or for any
 * value the switch does not handle.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public enum PlatformConfigurationValue
	{
		None,
		Tenant,
		UserNameSource,
		UserName,
	}

	public class PlatformConfigurationGenerator : PropertyGenerator
	{
		public PlatformConfigurationValue ConfigurationValue { get; set; }

		public override object GetValue(EvaluationContext context)
		{
			var configProvider = ServiceRegistry.RequestService<IPlatformConfigurationProvider>();

			if (configProvider != null && ConfigurationValue != PlatformConfigurationValue.None)
			{
				switch (ConfigurationValue)
				{
					case PlatformConfigurationValue.Tenant:
						return configProvider.Tenant;
						
					case PlatformConfigurationValue.UserNameSource:
						return configProvider.UserNameSouce;
						
					case PlatformConfigurationValue.UserName:
						return configProvider.UserName;
				}
			}

			return null;
		}
	}
}
