using System;

namespace Smartphone.Core.Business.Configuration.Util
{
    /// <summary>
    /// Marks a configuration property whose value identifies the work of a handler in profiler reports.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ProfilableAttribute : Attribute
    {
        public ProfilableAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The name the value is reported under.
        /// </summary>
        public string Name { get; private set; }
    }
}
