using System;

namespace Smartphone.Core.Framework.DbUtility
{
    /// <summary>
    /// Marks a property that is not stored as a field of the object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreFieldAttribute : Attribute
    {
    }
}
