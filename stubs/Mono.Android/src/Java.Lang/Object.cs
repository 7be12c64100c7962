// Stand-in for Java.Lang.Object (Mono.Android): the managed peer of a Java object, identified by its handle.
using System;
using Android.Runtime;
using Java.Interop;
using Java.Interop.StandIn;

namespace Java.Lang
{
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public partial class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

        /// <summary>A managed object created with <c>new</c> is its own Java object, with a handle of its own.</summary>
        public Object()
        {
            Handle = JavaVM.Register(this);
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            SetHandle(handle, transfer);
        }

        public IntPtr Handle { get; protected set; }

        public JniObjectReference PeerReference => new JniObjectReference(Handle);

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => IntPtr.Zero;

        protected virtual Type ThresholdType => GetType();

        public Class Class => Class.Of(this);

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            Handle = value;
            JavaVM.Bind(this, value);
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            if (handle == IntPtr.Zero)
                return null;
            var peer = (T)JavaVM.GetPeer(handle, typeof(T));
            if (transfer == JniHandleOwnership.TransferLocalRef)
                JNIEnv.DeleteLocalRef(handle);
            return peer;
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject =>
            GetObject<T>(handle, transfer);

        /// <summary>Java's toString: a peer of a Java class's object shows that object.</summary>
        public override string ToString()
        {
            var value = Handle == IntPtr.Zero ? null : JavaVM.FromHandle(Handle);
            return value == null || value is IJavaObject ? base.ToString() : value.ToString();
        }

        public void Dispose()
        {
            Dispose(true);
            JavaVM.Unbind(this, Handle);
            Handle = IntPtr.Zero;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public static implicit operator Object(string value) => value == null ? null : new String(value);

        public static implicit operator Object(int value) => new Integer(value);

        public static implicit operator Object(Object[] value) => value == null ? null : new ArrayObject(value);

        public static implicit operator Object(byte[] value) => value == null ? null : new ArrayObject(value);

        public static explicit operator bool(Object value) => ((Boolean)value).BooleanValue();
    }

    /// <summary>A Java array seen as an object (what Java reflection hands around).</summary>
    sealed class ArrayObject : Object
    {
        public ArrayObject(Array value)
        {
            Value = value;
        }

        public Array Value { get; }
    }

    public partial interface ICharSequence : IJavaObject
    {
        char CharAt(int index);

        int Length();
    }

    [Register("java/lang/Comparable")]
    public partial interface IComparable : IJavaObject
    {
        int CompareTo(Object o);
    }

    [Register("java/lang/Runnable")]
    public partial interface IRunnable : IJavaObject
    {
        [Register("run", "()V", "")]
        void Run();
    }

    public partial class Runnable : Object, IRunnable
    {
        readonly Action handler;

        public Runnable(Action handler)
        {
            this.handler = handler;
        }

        public void Run() => handler?.Invoke();
    }

    public sealed partial class Void : Object
    {
        Void()
        {
        }
    }
}
