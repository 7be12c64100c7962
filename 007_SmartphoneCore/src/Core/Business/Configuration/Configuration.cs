/*
 * Provides static shortcuts that forward property lookups to the registered IConfigurationManager.
 */
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration
{
    public static class Configuration
    {
        public static PropertyMetadata FindProperty(string propertyName)
        {
            // A null or empty name returns null without asking the service.
            if (string.IsNullOrEmpty(propertyName))
                return null;

            return ServiceRegistry.RequireService<IConfigurationManager>().GetProperty(propertyName);
        }

        public static void AddProperty(PropertyMetadata pmd)
        {
            ServiceRegistry.RequireService<IConfigurationManager>().AddProperty(pmd);
        }

        public static bool IsPrivate(string propertyName)
        {
            var metaData = FindProperty(propertyName);
            // A property with no metadata counts as not private.
            return metaData != null && metaData.Private;
        }
    }
}
