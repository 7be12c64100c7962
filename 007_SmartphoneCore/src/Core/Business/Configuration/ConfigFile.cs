/*
 * Bundles a process configuration, a theme name and property metadata. The constructor makes both
 * ProcessConfig and Properties non-null, so callers can use them without null checks.
 */
using System.Collections.Generic;


namespace Smartphone.Core.Business.Configuration
{
    public class ConfigFile
    {
        public ConfigFile()
        {
            ProcessConfig = new DynamicProcessConfig();
            Properties = new List<PropertyMetadata>();
        }

        public DynamicProcessConfig ProcessConfig { get; set; }
        public string Theme { get; set; }
        public List<PropertyMetadata> Properties { get; set; }
    }
}
