// Stand-in for Android.Runtime.JavaList/JavaSet/JavaDictionary (Mono.Android): Java collections copied to and from managed ones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Java.Interop.StandIn;

namespace Android.Runtime
{
    static class JavaCollection
    {
        public static object ToJava(object value) => value is IJavaObject peer ? JavaVM.FromHandle(peer.Handle) : value;

        public static IEnumerable<T> FromJava<T>(IntPtr handle, JniHandleOwnership transfer)
        {
            var items = ((IEnumerable)JavaVM.FromHandle(handle)).Cast<object>().Select(e => (T)JavaVM.ToManaged(e, typeof(T))).ToList();
            if (transfer == JniHandleOwnership.TransferLocalRef)
                JNIEnv.DeleteLocalRef(handle);
            return items;
        }
    }

    /// <summary>A java.util.List, read into a managed list.</summary>
    public class JavaList<T> : List<T>
    {
        public JavaList(IEnumerable<T> items) : base(items)
        {
        }

        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) =>
            handle == IntPtr.Zero ? null : new JavaList<T>(JavaCollection.FromJava<T>(handle, transfer));
    }

    /// <summary>A java.util.Set, read into a managed set.</summary>
    public class JavaSet<T> : HashSet<T>
    {
        public JavaSet(IEnumerable<T> items) : base(items)
        {
        }

        public static ICollection<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) =>
            handle == IntPtr.Zero ? null : new JavaSet<T>(JavaCollection.FromJava<T>(handle, transfer));

        public static IntPtr ToLocalJniHandle(ICollection<T> items) =>
            items == null ? IntPtr.Zero : JavaVM.ToLocalHandle(new HashSet<object>(items.Select(e => JavaCollection.ToJava(e))));
    }

    /// <summary>A java.util.Map, read into a managed dictionary.</summary>
    public class JavaDictionary<K, V> : Dictionary<K, V>
    {
        public static IDictionary<K, V> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle == IntPtr.Zero)
                return null;
            var result = new JavaDictionary<K, V>();
            foreach (DictionaryEntry entry in (IDictionary)JavaVM.FromHandle(handle))
                result[(K)JavaVM.ToManaged(entry.Key, typeof(K))] = (V)JavaVM.ToManaged(entry.Value, typeof(V));
            if (transfer == JniHandleOwnership.TransferLocalRef)
                JNIEnv.DeleteLocalRef(handle);
            return result;
        }

        public static IntPtr ToLocalJniHandle(IDictionary<K, V> items) =>
            items == null ? IntPtr.Zero : JavaVM.ToLocalHandle(items.ToDictionary(e => JavaCollection.ToJava(e.Key), e => JavaCollection.ToJava(e.Value)));
    }
}
