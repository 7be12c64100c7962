using System;

namespace Smartphone.Core.Business.Configuration.Util
{
    /// <summary>
    /// Marks a configuration property whose value may be bound to a property of the current context.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BindableAttribute : Attribute
    {
    }
}
