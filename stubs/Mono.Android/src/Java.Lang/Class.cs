// Stand-in for java.lang.Class (Mono.Android): the class of an object, reflected over the managed type that plays it.
using System;
using System.Linq;
using System.Reflection;
using Android.Runtime;
using Java.Interop.StandIn;

namespace Java.Lang
{
    [Register("java/lang/Class", DoNotGenerateAcw = true)]
    public sealed partial class Class : Object
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        Class(Type type)
        {
            Type = type;
        }

        internal Type Type { get; }

        /// <summary>The Java name: the registered one of the type or its nearest bound base, else the managed name.</summary>
        public string Name
        {
            get
            {
                if (Type.IsArray)
                    return "[" + (Type.GetElementType() == typeof(byte) ? "B" : "L" + Class.FromType(Type.GetElementType()).Name + ";");
                if (Type.IsPrimitive)
                    return Type == typeof(byte) ? "byte" : Type.Name.ToLowerInvariant();
                var register = Type.GetCustomAttribute<RegisterAttribute>(false);
                return (register?.Name ?? Type.FullName).Replace('/', '.');
            }
        }

        public string CanonicalName => Name.Replace('$', '.');

        public static Class FromType(Type type) => new Class(type);

        internal static Class Of(IJavaObject value)
        {
            if (value is ArrayObject array)
                return new Class(array.Value.GetType());
            var javaObject = JavaVM.FromHandle(value.Handle);
            return new Class(javaObject is IJavaObject || javaObject == null ? value.GetType() : javaObject.GetType());
        }

        public static Class ForName(string className)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => new Class(t).Name == className);
            return type == null ? throw new ClassNotFoundException(className) : new Class(type);
        }

        public Reflect.Field GetDeclaredField(string name)
        {
            var member = (MemberInfo)Type.GetField(name, Declared) ?? Type.GetProperty(name, Declared);
            return member == null ? throw new NoSuchFieldException(name) : new Reflect.Field(member);
        }

        public Reflect.Field[] GetDeclaredFields() =>
            Type.GetFields(Declared).Select(f => new Reflect.Field(f)).ToArray();

        public Reflect.Method GetDeclaredMethod(string name, params Class[] parameterTypes) =>
            Find(name, parameterTypes, Declared);

        public Reflect.Method GetMethod(string name, params Class[] parameterTypes) =>
            Find(name, parameterTypes, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);

        Reflect.Method Find(string name, Class[] parameterTypes, BindingFlags flags)
        {
            // a Java method is bound under its name with a capital first letter (setPin -> SetPin)
            var types = parameterTypes.Select(c => c.Type).ToArray();
            var method = Type.GetMethod(name, flags, null, types, null) ?? Type.GetMethod(char.ToUpperInvariant(name[0]) + name.Substring(1), flags, null, types, null);
            return method == null ? throw new NoSuchMethodException(name) : new Reflect.Method(method);
        }

        public override bool Equals(object obj) => obj is Class other && other.Type == Type;

        public override int GetHashCode() => Type.GetHashCode();

        public override string ToString() => (Type.IsInterface ? "interface " : "class ") + Name;
    }
}
