using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using Evsanix.DataCapture.Core.Additions.Internal;
using static Evsanix.DataCapture.Core.Additions.ArgumentValidation;

namespace Evsanix.DataCapture.Core.Capture
{
    [Register("com/evsanix/datacapture/core/capture/DataCaptureContextSettings", DoNotGenerateAcw = true)]
    public sealed class DataCaptureContextSettings : Java.Lang.Object
    {
        /// <summary>
        /// Sentinel for a missing property. A property whose Integer value is -1 is therefore
        /// reported as not found by the typed getters.
        /// </summary>
        static readonly int PropertyNotFound = -1;

        /// <summary>
        /// Method lookups depend on this class name matching the one in Register.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers(
            "com/evsanix/datacapture/core/capture/DataCaptureContextSettings",
            typeof(DataCaptureContextSettings)
        );

        internal static System.IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers => _members;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override System.IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override System.Type ThresholdType => _members.ManagedPeerType;

        internal DataCaptureContextSettings(System.IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "()V", "")]
        public unsafe DataCaptureContextSettings()
            : base(System.IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // If the Java side already created this peer, no second Java object is made.
            if (Handle != System.IntPtr.Zero)
                return;

            // The handle is set between the start and finish steps so the Java constructor runs
            // against this peer.
            var reference = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
            SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }

        [Register("getProperty", "(Ljava/lang/String;)Ljava/lang/Object;", "")]
        internal unsafe Java.Lang.Object GetPropertyInternal(string key)
        {
            // The key is a local JNI reference that is released in finally even when the call
            // throws.
            var nativeKey = JNIEnv.NewString(key);
            try
            {
                JniArgumentValue* arguments = stackalloc JniArgumentValue[1];
                arguments[0] = new JniArgumentValue(nativeKey);
                var reference = _members.InstanceMethods.InvokeNonvirtualObjectMethod(
                    "getProperty.(Ljava/lang/String;)Ljava/lang/Object;",
                    this,
                    arguments
                );
                // The peer takes over the returned local reference; a null Java result gives null.
                return Java.Lang.Object.GetObject<Java.Lang.Object>(reference.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(nativeKey);
            }
        }

        [Register("setProperty", "(Ljava/lang/String;Ljava/lang/Object;)V", "")]
        internal unsafe void SetPropertyInternal(string name, Java.Lang.Object value)
        {
            var nativeName = JNIEnv.NewString(name);
            try
            {
                JniArgumentValue* arguments = stackalloc JniArgumentValue[2];
                arguments[0] = new JniArgumentValue(nativeName);
                // A null value goes to Java as a null reference, but the public SetProperty never
                // passes one.
                arguments[1] = new JniArgumentValue(value == null ? System.IntPtr.Zero : value.Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod(
                    "setProperty.(Ljava/lang/String;Ljava/lang/Object;)V",
                    this,
                    arguments
                );
            }
            finally
            {
                JNIEnv.DeleteLocalRef(nativeName);
                // Keeps value alive until the Java call has finished with its handle.
                System.GC.KeepAlive(value);
            }
        }

        /// <summary>
        /// Sets a property.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <param name="value">The value of the property.</param>
        public void SetProperty(string name, object value)
        {
            // Both checks run before any conversion, so a null name or value never reaches Java.
            RequireNotNull(name, nameof(name));
            RequireNotNull(value, nameof(value));

            // The .NET value is converted to a Java object before it is stored, since setProperty
            // only accepts Java objects.
            var nativeValue = AndroidTypeConversion.ConvertToNative(value);
            SetPropertyInternal(name, nativeValue);
        }

        /// <summary>
        /// Gets a property.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <returns>The value of the property.</returns>
        public object GetProperty(string name)
        {
            // No not-found check happens here. The raw Java result is returned, which includes
            // null or an Integer of -1 for a missing property.
            return GetPropertyInternal(RequireNotNull(name, nameof(name)));
        }

        /// <summary>
        /// Gets a property.
        ///
        /// <para>
        /// This method can be used to get typed properties.
        /// </para>
        ///
        /// <para>
        /// Use <see cref="TryGetProperty{T}(string, out T)" /> to get a type without
        /// handling exceptions.
        /// </para>
        ///
        /// <para>
        /// Use the non-generic <see cref="GetProperty(string)" /> to get a property
        /// without specified type.
        /// </para>
        /// </summary>
        /// <typeparam name="T">The expected type of the property (e.g. <see cref="Boolean" />).</typeparam>
        /// <param name="name">The name of the property.</param>
        /// <returns>The value of the property.</returns>
        /// <exception cref="ArgumentException">If the property is not found.</exception>
        public T GetProperty<T>(string name)
        {
            var result = GetPropertyInternal(RequireNotNull(name, nameof(name)));
            // The as-cast yields null for anything other than Integer, and null == -1 is false. So
            // a Boolean result passes, while an Integer of -1 counts as missing.
            if (result == null || ((result as Integer)?.IntValue() == PropertyNotFound))
                throw new System.ArgumentException($"Property {name} not found.", nameof(name));
            return AndroidTypeConversion.ConvertFromNative<T>(result);
        }

        /// <summary>
        /// Tries to get a property.
        ///
        /// <para>
        /// This method can be used to get typed properties without handling exceptions.
        /// </para>
        /// </summary>
        /// <typeparam name="T">The expected type of the property (e.g. <see cref="Boolean" />).</typeparam>
        /// <param name="name">The name of the property.</param>
        /// <param name="result">
        /// The value of the property, or the default value if not found, or undefined value if
        /// conversion to type `<typeparamref name="T" />` not possible.
        /// </param>
        /// <returns>`true` if there was a property with the given name, `false` otherwise.</returns>
        public bool TryGetProperty<T>(string name, out T result)
        {
            // result is set first so it holds default(T) whenever the not-found branch returns
            // false.
            result = default(T);
            var nativeValue = GetPropertyInternal(RequireNotNull(name, nameof(name)));
            if (nativeValue == null || ((nativeValue as Integer)?.IntValue() == PropertyNotFound))
                return false;
            // Returns the conversion's own success flag, so a property that exists but cannot be
            // converted also yields false.
            return AndroidTypeConversion.TryConvertFromNative(nativeValue, out result);
        }
    }
}
