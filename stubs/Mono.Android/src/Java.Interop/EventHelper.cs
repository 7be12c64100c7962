// Stand-in for Java.Interop.EventHelper (Mono.Android): C# events of bound classes carried by one listener implementor each.
using System;

namespace Java.Interop
{
    public static class EventHelper
    {
        /// <summary>Adds an event handler to the implementor, creating and registering the implementor first when there is none.</summary>
        public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor> creator, Action<TInterface> setListener, Action<TImplementor> add)
            where TImplementor : Java.Lang.Object, TInterface
        {
            if (!(implementor?.Target is TImplementor impl))
            {
                impl = creator();
                implementor = new WeakReference(impl, true);
                setListener(impl);
            }
            add(impl);
        }

        public static void AddEventHandler<TImplementor>(ref WeakReference implementor, Func<TImplementor> creator, Action<TImplementor> setListener, Action<TImplementor> add)
            where TImplementor : Java.Lang.Object =>
            AddEventHandler<TImplementor, TImplementor>(ref implementor, creator, setListener, add);

        /// <summary>Removes an event handler; an implementor left without handlers is unregistered and released.</summary>
        public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor, bool> empty, Action<TInterface> unsetListener, Action<TImplementor> remove)
            where TImplementor : Java.Lang.Object, TInterface
        {
            if (!(implementor?.Target is TImplementor impl))
                return;
            remove(impl);
            if (!empty(impl))
                return;
            unsetListener(impl);
            impl.Dispose();
            implementor = null;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportFieldAttribute : Attribute
    {
        public ExportFieldAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
