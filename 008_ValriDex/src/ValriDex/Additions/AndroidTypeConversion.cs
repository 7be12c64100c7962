using System;

namespace Evsanix.DataCapture.Core.Additions.Internal
{
    /// <summary>
    /// Converts property values between .NET values and the Java objects the SDK keeps.
    /// </summary>
    public static class AndroidTypeConversion
    {
        public static Java.Lang.Object ConvertToNative(object value) => value switch
        {
            null => null,
            Java.Lang.Object javaObject => javaObject,
            bool b => new Java.Lang.Boolean(b),
            int i => new Java.Lang.Integer(i),
            long l => new Java.Lang.Long(l),
            float f => new Java.Lang.Float(f),
            string s => new Java.Lang.String(s),
            _ => throw new ArgumentException($"Properties of type {value.GetType()} are not supported.", nameof(value)),
        };

        public static T ConvertFromNative<T>(Java.Lang.Object value)
        {
            if (!TryConvertFromNative(value, out T result))
                throw new InvalidCastException($"The property value {value} is not a {typeof(T)}.");
            return result;
        }

        public static bool TryConvertFromNative<T>(Java.Lang.Object value, out T result)
        {
            object converted = value switch
            {
                Java.Lang.Boolean b => b.BooleanValue(),
                Java.Lang.Integer i => i.IntValue(),
                Java.Lang.Long l => l.LongValue(),
                Java.Lang.Float f => f.FloatValue(),
                Java.Lang.String s => s.ToString(),
                _ => value,
            };
            if (converted is T typed)
            {
                result = typed;
                return true;
            }
            result = default(T);
            return false;
        }
    }
}
