using System;

namespace Evsanix.DataCapture.Core.Additions
{
    public static class ArgumentValidation
    {
        public static T RequireNotNull<T>(T value, string name)
        {
            if (value == null)
                throw new ArgumentNullException(name);
            return value;
        }

        public static string RequireNotNullOrWhiteSpace(string value, string name)
        {
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentException("The value must not be null, empty or white space.", name);
            return value;
        }
    }

    /// <summary>
    /// The same checks as extension methods (<c>using static</c> does not bring in extension methods).
    /// </summary>
    public static class ArgumentValidationExtensions
    {
        public static T RequireNotNull<T>(this T value, string name) => ArgumentValidation.RequireNotNull(value, name);
    }
}
