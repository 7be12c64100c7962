// Stand-in for the Java VM behind JNI: a handle table with one managed peer per Java object, and calls
// dispatched by Java member id ("name.(signature)") to the Java classes of the loaded Java libraries,
// which are small C# replacements named as the Java classes (namespace = Java package).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Android.Runtime;

namespace Java.Interop.StandIn
{
    /// <summary>Marks an assembly whose types in lower-case namespaces are Java classes (package.Class, nested as Outer$Inner).</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class JavaLibraryAttribute : Attribute
    {
    }

    /// <summary>Names a Java library that a binding assembly carries, as a binding project embeds its jar.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class EmbeddedJavaLibraryAttribute : Attribute
    {
        public EmbeddedJavaLibraryAttribute(string assemblyName)
        {
            AssemblyName = assemblyName;
        }

        public string AssemblyName { get; }
    }

    /// <summary>A Java object created for a managed class that has no Java class of its own (an ACW) until its peer binds to it.</summary>
    sealed class CallableWrapper
    {
        public CallableWrapper(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; }
    }

    sealed class JavaClass
    {
        public JavaClass(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public static class JavaVM
    {
        /// <summary>A handle's Java object: held strongly, or weakly when it is a managed object (its peer keeps it alive).</summary>
        sealed class Entry
        {
            object value;
            WeakReference weak;

            public bool Local;

            public object Value
            {
                get => weak != null ? weak.Target : value;
                set
                {
                    weak = value is IJavaObject ? new WeakReference(value) : null;
                    this.value = weak == null ? value : null;
                }
            }
        }

        sealed class IdentityOrValue : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) => x is System.Enum ? x.Equals(y) : ReferenceEquals(x, y);

            public int GetHashCode(object o) => o is System.Enum ? o.GetHashCode() : RuntimeHelpers.GetHashCode(o);
        }

        static readonly object gate = new object();
        static readonly Dictionary<IntPtr, Entry> handles = new Dictionary<IntPtr, Entry>();
        static readonly Dictionary<object, IntPtr> stableHandles = new Dictionary<object, IntPtr>(new IdentityOrValue());
        static readonly Dictionary<IntPtr, WeakReference<IJavaObject>> peers = new Dictionary<IntPtr, WeakReference<IJavaObject>>();
        static readonly Dictionary<string, JavaClass> classes = new Dictionary<string, JavaClass>();
        static readonly Dictionary<string, Type> javaTypes = new Dictionary<string, Type>();
        static readonly Dictionary<string, List<Type>> boundTypes = new Dictionary<string, List<Type>>();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();
        static long lastHandle;

        // ---- handles and peers ----

        static IntPtr Allocate(object value, bool local)
        {
            var handle = new IntPtr(++lastHandle);
            handles[handle] = new Entry { Value = value, Local = local };
            if (!local && !(value is IJavaObject))
                stableHandles[value] = handle;
            return handle;
        }

        /// <summary>Gives a managed object created with <c>new</c> its Java identity: a handle that stands for itself.</summary>
        internal static IntPtr Register(IJavaObject peer)
        {
            lock (gate)
            {
                var handle = Allocate(peer, false);
                peers[handle] = new WeakReference<IJavaObject>(peer);
                return handle;
            }
        }

        /// <summary>Binds a peer to the Java object behind a handle (a wrapper created for it becomes the peer itself).</summary>
        internal static void Bind(IJavaObject peer, IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return;
            lock (gate)
            {
                if (handles.TryGetValue(handle, out var entry) && entry.Value is CallableWrapper)
                {
                    entry.Value = peer;
                    entry.Local = false;
                }
                if (!peers.TryGetValue(handle, out var known) || !known.TryGetTarget(out _))
                    peers[handle] = new WeakReference<IJavaObject>(peer);
            }
        }

        /// <summary>Drops a disposed peer; a managed object's own Java identity goes with it.</summary>
        internal static void Unbind(IJavaObject peer, IntPtr handle)
        {
            lock (gate)
            {
                if (peers.TryGetValue(handle, out var known) && known.TryGetTarget(out var target) && ReferenceEquals(target, peer))
                    peers.Remove(handle);
                if (handles.TryGetValue(handle, out var entry) && ReferenceEquals(entry.Value, peer))
                    handles.Remove(handle);
            }
        }

        /// <summary>The Java object behind a handle.</summary>
        public static object FromHandle(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            lock (gate)
            {
                if (handles.TryGetValue(handle, out var entry) && entry.Value != null)
                    return entry.Value;
            }
            throw new ArgumentException($"JNI handle 0x{handle.ToInt64():x} is not valid.", nameof(handle));
        }

        /// <summary>A handle for a Java object: objects keep one handle for life; strings and arrays get a local one each time.</summary>
        public static IntPtr ToLocalHandle(object value)
        {
            if (value == null)
                return IntPtr.Zero;
            if (value is IJavaObject peer && peer.Handle != IntPtr.Zero)
                return peer.Handle;
            lock (gate)
            {
                if (value is string || value is Array || value is ICollection)
                    return Allocate(value, true);
                return stableHandles.TryGetValue(value, out var handle) ? handle : Allocate(value, false);
            }
        }

        internal static void DeleteLocalRef(IntPtr handle)
        {
            lock (gate)
            {
                if (handles.TryGetValue(handle, out var entry) && entry.Local)
                    handles.Remove(handle);
            }
        }

        internal static IntPtr NewCallableWrapper(string className)
        {
            lock (gate)
                return Allocate(new CallableWrapper(className), true);
        }

        /// <summary>The managed peer of the Java object behind a handle: the one already bound, or a new one of the bound type.</summary>
        public static IJavaObject GetPeer(IntPtr handle, Type type)
        {
            var value = FromHandle(handle);
            if (value == null)
                return null;
            if (value is IJavaObject self && type.IsInstanceOfType(self))
                return self;
            lock (gate)
            {
                if (peers.TryGetValue(handle, out var known) && known.TryGetTarget(out var peer) && type.IsInstanceOfType(peer))
                    return peer;
            }
            var peerType = PeerType(value, type);
            return (IJavaObject)Activator.CreateInstance(peerType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { handle, JniHandleOwnership.DoNotTransfer }, null);
        }

        /// <summary>The managed value of a Java value: strings and primitives as they are, objects as their peers.</summary>
        public static object ToManaged(object value, Type type)
        {
            if (value == null || type.IsPrimitive || type == typeof(string) || type.IsInstanceOfType(value) && !(value is System.Enum))
                return value;
            return GetPeer(ToLocalHandle(value), type);
        }

        // ---- classes ----

        internal static IntPtr FindClass(string name)
        {
            lock (gate)
            {
                if (!classes.TryGetValue(name, out var cls))
                    classes[name] = cls = new JavaClass(name);
                return ToLocalHandle(cls);
            }
        }

        /// <summary>The Java class names an object is an instance of: its class, its superclasses and interfaces.</summary>
        internal static IEnumerable<string> ClassNamesOf(object value)
        {
            switch (value)
            {
                case null:
                    yield break;
                case string _:
                    yield return "java/lang/String";
                    break;
                case CallableWrapper wrapper:
                    yield return wrapper.ClassName;
                    break;
                case JavaClass _:
                    yield return "java/lang/Class";
                    break;
                case IJavaObject peer:
                    foreach (var type in TypeAndSupers(peer.GetType()))
                        foreach (RegisterAttribute register in type.GetCustomAttributes(typeof(RegisterAttribute), false))
                            yield return register.Name;
                    break;
                default:
                    foreach (var type in TypeAndSupers(value.GetType()))
                        if (IsJavaType(type))
                            yield return JavaName(type);
                    break;
            }
            yield return "java/lang/Object";
        }

        static IEnumerable<Type> TypeAndSupers(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
                yield return t;
            foreach (var i in type.GetInterfaces())
                yield return i;
        }

        internal static string ClassNameOf(object value) => ClassNamesOf(value).First();

        internal static bool IsInstanceOf(object value, string className) => ClassNamesOf(value).Contains(className);

        static bool IsJavaType(Type type) =>
            type.Namespace != null && type.Namespace == type.Namespace.ToLowerInvariant() &&
            type.Assembly.IsDefined(typeof(JavaLibraryAttribute));

        static string JavaName(Type type) => type.FullName.Replace('.', '/').Replace('+', '$');

        static void Scan()
        {
            lock (gate)
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().ToList())
                {
                    if (!scanned.Add(assembly) || assembly.IsDynamic)
                        continue;
                    foreach (var library in assembly.GetCustomAttributes<EmbeddedJavaLibraryAttribute>())
                        Assembly.Load(library.AssemblyName);
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(t => t != null).ToArray();
                    }
                    var isLibrary = assembly.IsDefined(typeof(JavaLibraryAttribute));
                    foreach (var type in types)
                    {
                        if (isLibrary && IsJavaType(type))
                            javaTypes[JavaName(type)] = type;
                        var register = type.GetCustomAttribute<RegisterAttribute>(false);
                        if (register != null && (type.IsInterface || register.DoNotGenerateAcw))
                        {
                            if (!boundTypes.TryGetValue(register.Name, out var list))
                                boundTypes[register.Name] = list = new List<Type>();
                            list.Add(type);
                        }
                    }
                }
            }
        }

        /// <summary>Finds something in the type maps, scanning newly loaded assemblies when it is not there yet.</summary>
        static T Lookup<T>(Func<T> find) where T : class
        {
            var found = find();
            if (found != null)
                return found;
            var count = -1;
            while (count != scanned.Count)
            {
                count = scanned.Count;
                Scan();
            }
            return find();
        }

        /// <summary>The C# class that plays a Java class.</summary>
        internal static Type JavaType(string className)
        {
            var type = Lookup(() => { lock (gate) return javaTypes.TryGetValue(className, out var t) ? t : null; });
            return type ?? throw new TypeLoadException($"java.lang.NoClassDefFoundError: {className.Replace('/', '.')}");
        }

        static Type PeerType(object value, Type requested)
        {
            foreach (var name in ClassNamesOf(value))
            {
                var bound = Lookup(() => { lock (gate) return boundTypes.TryGetValue(name, out var l) ? l.ToList() : null; });
                foreach (var type in bound ?? Enumerable.Empty<Type>())
                    if (requested.IsAssignableFrom(type))
                        return Concrete(type);
            }
            return Concrete(requested);
        }

        static Type Concrete(Type type)
        {
            if (!type.IsInterface && !type.IsAbstract)
                return type;
            var register = type.GetCustomAttribute<RegisterAttribute>(false);
            var invoker = !string.IsNullOrEmpty(register?.Connector) ? type.Assembly.GetType(register.Connector) : null;
            return invoker ?? type.Assembly.GetType(type.FullName + "Invoker")
                ?? throw new InvalidCastException($"No invoker for {type.FullName}.");
        }

        // ---- calls into Java ----

        /// <summary>Creates a Java object of the class with the constructor of the given signature.</summary>
        internal static IntPtr NewObject(string className, string signature, JniArgs parameters)
        {
            var type = JavaType(className);
            var args = Decode(signature, parameters);
            var ctor = Choose(type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), args)
                ?? throw new MissingMethodException($"java.lang.NoSuchMethodError: {className}.<init>{signature}");
            return ToLocalHandle(Invoke(() => ctor.Invoke(args)));
        }

        internal static object CallInstance(IntPtr self, string encodedMember, JniArgs parameters)
        {
            var (name, signature) = Split(encodedMember);
            return Call(FromHandle(self), name, signature, Decode(signature, parameters));
        }

        internal static object CallStatic(string className, string encodedMember, JniArgs parameters)
        {
            var (name, signature) = Split(encodedMember);
            var type = JavaType(className);
            var args = Decode(signature, parameters);
            var method = Choose(Methods(type, name, BindingFlags.Static), args)
                ?? throw new MissingMethodException($"java.lang.NoSuchMethodError: {className}.{name}{signature}");
            return Invoke(() => method.Invoke(null, args));
        }

        internal static object CallMethodId(IntPtr self, IntPtr methodId, JniArgs parameters)
        {
            var (name, signature) = Split(MethodIdName(methodId));
            return Call(FromHandle(self), name, signature, Decode(signature, parameters));
        }

        /// <summary>
        /// Calls a method on a Java object, as Java code does: on a Java class's object by its name; on a managed
        /// object through the bound method registered with that name and signature (a listener the app implements).
        /// </summary>
        public static object Call(object target, string name, string signature, params object[] args)
        {
            if (target == null)
                throw new NullReferenceException($"java.lang.NullPointerException: {name}{signature} on a null object");
            if (target is IJavaObject peer)
                return CallManaged(peer, name, signature, args);
            var method = Choose(Methods(target.GetType(), name, BindingFlags.Instance), args)
                ?? throw new MissingMethodException($"java.lang.NoSuchMethodError: {ClassNameOf(target)}.{name}{signature}");
            return Invoke(() => method.Invoke(target, args));
        }

        static object CallManaged(IJavaObject peer, string name, string signature, object[] args)
        {
            var method = TypeAndSupers(peer.GetType())
                .SelectMany(t => t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .FirstOrDefault(m => m.GetCustomAttributes<RegisterAttribute>(false).Any(r => r.Name == name && r.Signature == signature))
                ?? throw new MissingMethodException($"java.lang.AbstractMethodError: {peer.GetType().FullName}.{name}{signature}");
            var parameters = method.GetParameters();
            var managedArgs = args.Select((a, i) => ToManaged(a, parameters[i].ParameterType)).ToArray();
            var result = Invoke(() => method.Invoke(peer, managedArgs));
            return result is IJavaObject j ? FromHandle(j.Handle) : result;
        }

        static IEnumerable<MethodBase> Methods(Type type, string name, BindingFlags kind) =>
            type.GetMethods(kind | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy).Where(m => m.Name == name);

        static T Choose<T>(IEnumerable<T> candidates, object[] args) where T : MethodBase =>
            candidates.FirstOrDefault(m =>
            {
                var ps = m.GetParameters();
                return ps.Length == args.Length && ps.Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok);
            });

        static object Invoke(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // ---- fields ----

        static (string name, string signature) Split(string encodedMember)
        {
            var dot = encodedMember.IndexOf('.');
            return (encodedMember.Substring(0, dot), encodedMember.Substring(dot + 1));
        }

        static MemberInfo Field(Type type, string name, BindingFlags kind) =>
            (MemberInfo)type.GetField(name, kind | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
            ?? type.GetProperty(name, kind | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
            ?? throw new MissingFieldException($"java.lang.NoSuchFieldError: {JavaName(type)}.{name}");

        internal static object GetStaticField(string className, string encodedMember)
        {
            var name = Split(encodedMember).name;
            var type = JavaType(className);
            if (type.IsEnum)
                return System.Enum.Parse(type, name);
            return Field(type, name, BindingFlags.Static) is FieldInfo f ? f.GetValue(null) : ((PropertyInfo)Field(type, name, BindingFlags.Static)).GetValue(null);
        }

        internal static object GetField(IntPtr self, string encodedMember)
        {
            var target = FromHandle(self);
            var member = Field(target.GetType(), Split(encodedMember).name, BindingFlags.Instance);
            return member is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)member).GetValue(target);
        }

        internal static void SetField(IntPtr self, string encodedMember, object value)
        {
            var target = FromHandle(self);
            var member = Field(target.GetType(), Split(encodedMember).name, BindingFlags.Instance);
            if (member is FieldInfo f)
                f.SetValue(target, value);
            else
                ((PropertyInfo)member).SetValue(target, value);
        }

        // ---- method ids (the JNIEnv.GetMethodID style) ----

        static readonly List<string> methodIds = new List<string>();

        internal static IntPtr MethodId(string name, string signature)
        {
            lock (gate)
            {
                var id = name + "." + signature;
                var index = methodIds.IndexOf(id);
                if (index < 0)
                {
                    methodIds.Add(id);
                    index = methodIds.Count - 1;
                }
                return new IntPtr(index + 1);
            }
        }

        static string MethodIdName(IntPtr methodId)
        {
            lock (gate)
                return methodIds[(int)methodId - 1];
        }

        // ---- arguments ----

        /// <summary>The parameter type codes of a JNI signature: Z B C S I J F D, or L for objects and arrays.</summary>
        static List<char> ParameterKinds(string signature)
        {
            var kinds = new List<char>();
            for (var i = 1; i < signature.Length && signature[i] != ')'; i++)
            {
                var kind = signature[i];
                if (kind == '[')
                {
                    while (signature[i] == '[')
                        i++;
                    kind = 'L';
                }
                if (signature[i] == 'L')
                    i = signature.IndexOf(';', i);
                kinds.Add(kind);
            }
            return kinds;
        }

        static unsafe object[] Decode(string signature, JniArgs parameters)
        {
            var kinds = ParameterKinds(signature);
            var args = new object[kinds.Count];
            for (var i = 0; i < args.Length; i++)
            {
                var value = parameters.Values[i];
                args[i] = kinds[i] switch
                {
                    'Z' => value.z,
                    'B' => value.b,
                    'C' => value.c,
                    'S' => value.s,
                    'I' => value.i,
                    'J' => value.j,
                    'F' => value.f,
                    'D' => value.d,
                    _ => FromHandle(value.l),
                };
            }
            return args;
        }
    }
}
