/*
 * Holds camera settings in a Java object and exposes them to .NET through JNI calls. Typed
 * properties such as zoom, frame rate, resolution and focus strategy each read or write the Java
 * object directly, so no value is stored on the managed side. Named settings go through
 * SetProperty, GetProperty and TryGetProperty. These check their arguments, convert between .NET
 * values and Java objects with AndroidTypeConversion, and then call the internal getProperty and
 * setProperty bindings. The constructor must create the Java peer before any of these calls,
 * because every call targets that peer's handle.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Evsanix.DataCapture.Core.Additions;
using Evsanix.DataCapture.Core.Additions.Internal;
using JObject = Java.Lang.Object;

namespace Evsanix.DataCapture.Core.Source
{
    [global::Android.Runtime.Register("com/evsanix/datacapture/core/source/CameraSettings", DoNotGenerateAcw = true)]
    public sealed class CameraSettings : JObject
    {
        /// <summary>
        /// <para>Preferred maximum frame rate in frames per second for the camera.</para>
        /// </summary>
        /// <remarks>
        /// <para>
        /// Actual frame rate will be the highest frame rate supported by the camera for
        /// current settings that is smaller or equal than <see cref="MaxFrameRate" />.
        /// </para>
        /// <para>
        /// If no suitable frame rate is available, the closest frame rate will be selected.
        /// </para>
        /// </remarks>
        public float MaxFrameRate
        {
            // The public property forwards to MaxFrameRateInternal, so each get or set is a JNI
            // call on the Java object.
            get => MaxFrameRateInternal;
            set => MaxFrameRateInternal = value;
        }

        /// <summary>
        /// <para>Sets a property for the camera.</para>
        /// <para> Refer to your specific feature documentation to see what properties are available.</para>
        /// </summary>
        /// <param name="name">The name of the property to set.</param>
        /// <param name="value">The value the property will be set to.</param>
        public void SetProperty(string name, object value)
        {
            // Both checks run before any conversion or JNI work, so a null name or value is
            // rejected on the managed side.
            ArgumentValidation.RequireNotNull(name, nameof(name));
            ArgumentValidation.RequireNotNull(value, nameof(value));

            // The .NET value becomes a Java object first, because the Java setProperty only
            // accepts java.lang.Object.
            var nativeValue = AndroidTypeConversion.ConvertToNative(value);
            SetPropertyInternal(name, nativeValue);
        }

        /// <summary>
        /// <para>Gets an arbitrary property.</para>
        /// </summary>
        /// <param name="name">The name of the arbitrary property that is returned.</param>
        /// <returns>The arbitrary property.</returns>
        public object GetProperty(string name)
        {
            // No conversion is done here, so the caller gets the Java-side wrapper as it is, or
            // null if the Java call returns nothing.
            ArgumentValidation.RequireNotNull(name, nameof(name));
            return GetPropertyInternal(name);
        }

        /// <summary>
        /// <para>Gets an arbitrary property.</para>
        /// </summary>
        /// <typeparam name="T">The generic type of the property that is returned.</typeparam>
        /// <param name="name">The name of the arbitrary property that is returned.</param>
        /// <returns>The arbitrary property.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown if a corresponding property is not found.
        /// </exception>
        public T GetProperty<T>(string name)
        {

            // The generic getter treats a null Java result as a missing property and throws,
            // instead of returning default(T) the way TryGetProperty does.
            var pro = GetPropertyInternal(name);
            if (pro == null)
            {
                throw new ArgumentException($"Property {name} not found.", nameof(name));
            }
            return AndroidTypeConversion.ConvertFromNative<T>(pro);
        }

        public bool TryGetProperty<T>(string name, out T result)
        {
            // The out value must be set on every path, so it starts as default(T) and stays that
            // way when the property is missing.
            result = default;

            JObject nativeValue = GetPropertyInternal(name);
            if (nativeValue == null)
            {
                return false;
            }

            // Whether the Java object can become T is left to TryConvertFromNative, whose result
            // is returned as the method's result.
            return AndroidTypeConversion.TryConvertFromNative(nativeValue, out result);
        }

        /// <summary>
        /// Hides the base class_ref so it gives the handle of the CameraSettings Java class.
        /// </summary>
        internal static new IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType tell the Java.Lang.Object base which Java class and
        /// managed type this binding stands for.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Lets the binding runtime wrap a CameraSettings object that already exists in Java.
        /// </summary>
        internal CameraSettings(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "()V", "")]
        public unsafe CameraSettings() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // The base constructor is given a zero handle, so the handle is normally still zero
            // here. If a peer is already attached, a second Java object must not be created.
            if (Handle != IntPtr.Zero)
            {
                return;
            }

            // StartCreateInstance allocates the Java object for the no-argument constructor
            // signature and returns a local reference.
            var reference = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
            SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
            // FinishCreateInstance runs the Java constructor on this, so SetHandle has to come
            // first; otherwise the call would have no target.
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }

        public unsafe FocusGestureStrategy FocusGestureStrategy
        {
            [Register("getFocusGestureStrategy", "()Lcom/evsanix/datacapture/core/source/FocusGestureStrategy;", "")]
            get
            {
                // Non-virtual invocation runs the getter as defined by the CameraSettings Java
                // class. The returned local reference goes to the wrapper that GetObject returns.
                var result = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getFocusGestureStrategy.()Lcom/evsanix/datacapture/core/source/FocusGestureStrategy;", this, null);
                return GetObject<FocusGestureStrategy>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setFocusGestureStrategy", "(Lcom/evsanix/datacapture/core/source/FocusGestureStrategy;)V", "")]
            set
            {
                try
                {
                    JniArgumentValue* args = stackalloc JniArgumentValue[1];
                    // A null strategy is sent as a zero handle, which Java receives as null.
                    args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                    _members.InstanceMethods.InvokeNonvirtualVoidMethod("setFocusGestureStrategy.(Lcom/evsanix/datacapture/core/source/FocusGestureStrategy;)V", this, args);
                }
                finally
                {
                    // Keeps the managed wrapper alive until the JNI call has returned, so its Java
                    // reference cannot be collected while the call still uses the handle.
                    GC.KeepAlive(value);
                }
            }
        }

        internal unsafe float MaxFrameRateInternal
        {
            [Register("getMaxFrameRate", "()F", "")]
            get
            {
                // Frame-rate selection happens on the Java side; this only passes the float back
                // and forth.
                return _members.InstanceMethods.InvokeNonvirtualSingleMethod("getMaxFrameRate.()F", this, null);
            }
            [Register("setMaxFrameRate", "(F)V", "")]
            set
            {
                // Primitive arguments go by value in a one-slot stack buffer, so there is no
                // reference to release afterwards.
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod("setMaxFrameRate.(F)V", this, args);
            }
        }

        public unsafe VideoResolution PreferredResolution
        {
            [Register("getPreferredResolution", "()Lcom/evsanix/datacapture/core/source/VideoResolution;", "")]
            get
            {
                var result = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getPreferredResolution.()Lcom/evsanix/datacapture/core/source/VideoResolution;", this, null);
                // As with the focus strategy, the wrapper takes ownership of the returned local
                // reference.
                return GetObject<VideoResolution>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setPreferredResolution", "(Lcom/evsanix/datacapture/core/source/VideoResolution;)V", "")]
            set
            {
                try
                {
                    JniArgumentValue* args = stackalloc JniArgumentValue[1];
                    // A null resolution is passed to Java as null through a zero handle.
                    args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                    _members.InstanceMethods.InvokeNonvirtualVoidMethod("setPreferredResolution.(Lcom/evsanix/datacapture/core/source/VideoResolution;)V", this, args);
                }
                finally
                {
                    GC.KeepAlive(value);
                }
            }
        }

        public unsafe bool ShouldPreferSmoothAutoFocus
        {
            [Register("getShouldPreferSmoothAutoFocus", "()Z", "")]
            get
            {
                // The Java boolean converts straight to a .NET bool.
                return _members.InstanceMethods.InvokeNonvirtualBooleanMethod("getShouldPreferSmoothAutoFocus.()Z", this, null);
            }
            [Register("setShouldPreferSmoothAutoFocus", "(Z)V", "")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod("setShouldPreferSmoothAutoFocus.(Z)V", this, args);
            }
        }

        public unsafe float ZoomFactor
        {
            [Register("getZoomFactor", "()F", "")]
            get
            {
                // The value is read from the Java object on every access and is not cached.
                return _members.InstanceMethods.InvokeNonvirtualSingleMethod("getZoomFactor.()F", this, null);
            }
            [Register("setZoomFactor", "(F)V", "")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod("setZoomFactor.(F)V", this, args);
            }
        }

        public unsafe float ZoomGestureZoomFactor
        {
            [Register("getZoomGestureZoomFactor", "()F", "")]
            get
            {
                // This is a separate Java property from ZoomFactor, with its own getter and
                // setter.
                return _members.InstanceMethods.InvokeNonvirtualSingleMethod("getZoomGestureZoomFactor.()F", this, null);
            }
            [Register("setZoomGestureZoomFactor", "(F)V", "")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod("setZoomGestureZoomFactor.(F)V", this, args);
            }
        }

        [Register("getProperty", "(Ljava/lang/String;)Ljava/lang/Object;", "")]
        internal unsafe JObject GetPropertyInternal(string name)
        {
            // The name is turned into a Java string local reference, which is freed in finally.
            IntPtr nativeName = JNIEnv.NewString(name);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(nativeName);
                var result = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getProperty.(Ljava/lang/String;)Ljava/lang/Object;", this, args);
                // A zero result handle becomes a null JObject, which the public getters treat as a
                // missing property.
                return GetObject<JObject>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(nativeName);
            }
        }

        [Register("setProperty", "(Ljava/lang/String;Ljava/lang/Object;)V", "")]
        internal unsafe void SetPropertyInternal(string name, JObject value)
        {
            IntPtr nativeName = JNIEnv.NewString(name);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[2];
                args[0] = new JniArgumentValue(nativeName);
                // Index 0 is the name and index 1 is the value, in the order of the
                // "(String;Object;)V" signature.
                args[1] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod("setProperty.(Ljava/lang/String;Ljava/lang/Object;)V", this, args);
            }
            finally
            {
                // The string reference is deleted and the value wrapper kept alive until the call
                // is over, even if the call throws.
                JNIEnv.DeleteLocalRef(nativeName);
                GC.KeepAlive(value);
            }
        }

        /// <summary>
        /// Holds this type's JNI member lookups. Each key is the method name plus its JNI signature
        /// and must match the Java method exactly.
        /// </summary>
        private static readonly JniPeerMembers _members = new XAPeerMembers("com/evsanix/datacapture/core/source/CameraSettings", typeof(CameraSettings));
    }
}
