// Stand-in for java.lang.reflect (Mono.Android): fields, methods and arrays, reflected over the managed types.
using System;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Java.Lang.Reflect
{
    static class Values
    {
        /// <summary>A managed value as a Java object: Java objects as they are, primitives and strings boxed, arrays wrapped.</summary>
        public static Object ToJava(object value) => value switch
        {
            null => null,
            Object o => o,
            string s => new String(s),
            bool b => new Boolean(b),
            int i => new Integer(i),
            long l => new Long(l),
            float f => new Float(f),
            System.Array a => new ArrayObject(a),
            _ => throw new IllegalArgumentException(value.GetType().FullName + " is not a Java value"),
        };

        public static object FromJava(Object value, Type type) => value switch
        {
            ArrayObject a when type.IsArray && !type.IsInstanceOfType(a.Value) => ConvertArray(a.Value, type.GetElementType()),
            ArrayObject a => a.Value,
            Boolean b when type == typeof(bool) => b.BooleanValue(),
            Number n when type.IsPrimitive => Convert.ChangeType(n.LongValue(), type),
            String s when type == typeof(string) => s.ToString(),
            _ => value,
        };

        static System.Array ConvertArray(System.Array source, Type elementType)
        {
            var result = System.Array.CreateInstance(elementType, source.Length);
            System.Array.Copy(source, result, source.Length);
            return result;
        }
    }

    [Register("java/lang/reflect/AccessibleObject", DoNotGenerateAcw = true)]
    public partial class AccessibleObject : Object
    {
        internal AccessibleObject()
        {
        }

        /// <summary>Managed reflection reaches private members anyway; the flag is kept as Java keeps it.</summary>
        public bool Accessible { get; set; }
    }

    [Register("java/lang/reflect/Field", DoNotGenerateAcw = true)]
    public sealed partial class Field : AccessibleObject
    {
        readonly MemberInfo member;

        internal Field(MemberInfo member)
        {
            this.member = member;
        }

        public Class Type => Class.FromType(member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType);

        public Object Get(Object obj) => Values.ToJava(member is FieldInfo f ? f.GetValue(obj) : ((PropertyInfo)member).GetValue(obj));

        public int GetInt(Object obj) => ((Number)Get(obj)).IntValue();

        public void Set(Object obj, Object value)
        {
            if (member is FieldInfo f)
                f.SetValue(obj, Values.FromJava(value, f.FieldType));
            else
                ((PropertyInfo)member).SetValue(obj, Values.FromJava(value, ((PropertyInfo)member).PropertyType));
        }
    }

    [Register("java/lang/reflect/Method", DoNotGenerateAcw = true)]
    public sealed partial class Method : AccessibleObject
    {
        readonly MethodInfo method;

        internal Method(MethodInfo method)
        {
            this.method = method;
        }

        public Object Invoke(Object obj, params Object[] args)
        {
            var parameters = method.GetParameters();
            try
            {
                return Values.ToJava(method.Invoke(obj, args.Select((a, i) => Values.FromJava(a, parameters[i].ParameterType)).ToArray()));
            }
            catch (TargetInvocationException e)
            {
                throw new InvocationTargetException(e.InnerException?.Message);
            }
        }
    }

    public static partial class Array
    {
        public static Object NewInstance(Class componentType, int length) =>
            new ArrayObject(System.Array.CreateInstance(componentType.Type, length));
    }

    [Register("java/lang/reflect/InvocationTargetException", DoNotGenerateAcw = true)]
    public partial class InvocationTargetException : ReflectiveOperationException
    {
        public InvocationTargetException(string message) : base(message)
        {
        }
    }
}
