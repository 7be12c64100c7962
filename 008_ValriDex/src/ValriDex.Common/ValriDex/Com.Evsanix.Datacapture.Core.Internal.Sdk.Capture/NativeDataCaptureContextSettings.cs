/*
 * Binds a Java settings class to .NET so that it can be called from managed code and extended by
 * managed subclasses. The static _members field holds the JNI class and method lookups that the
 * constructor and Create use to reach Java. Each abstract property or setter is paired with a
 * cached delegate and an n_ handler. When Java calls that method on an object whose peer is a
 * managed subclass, the handler finds the managed peer, converts the JNI arguments to .NET values
 * and calls the override. Only Create and the default constructor invoke Java methods; subclasses
 * supply the abstract members.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;

using Com.Evsanix.Datacapture.Core.Internal.Sdk.Analytics;
using Com.Evsanix.Datacapture.Core.Internal.Sdk.Common;

namespace Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture
{
    /// <summary>
    /// Register binds this type to the named Java class. DoNotGenerateAcw means no Java wrapper
    /// class is produced for it, because that Java class is itself the peer.
    /// </summary>
    [global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextSettings", DoNotGenerateAcw=true)]
    public abstract class NativeDataCaptureContextSettings : global::Java.Lang.Object {
        /// <summary>
        /// Resolves and caches the JNI class and method IDs under the Java class name, and typeof
        /// ties these lookups to this managed type. Every Java call made by this class goes through
        /// it.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextSettings", typeof (NativeDataCaptureContextSettings));

        /// <summary>
        /// Raw JNI handle of the Java class. The new modifier hides the base member of the same
        /// name.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType tell the runtime which Java class and managed type this
        /// binding stands for. This lets calls made for a managed subclass be told apart from calls
        /// on this type.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps a Java object that already exists. The transfer value says whether this wrapper
        /// takes over the JNI reference or leaves it with the caller.
        /// </summary>
        protected NativeDataCaptureContextSettings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        /// <summary>
        /// Creates the Java side of a new object through the Java no-argument constructor, whose
        /// signature is ()V.
        /// </summary>
        [global::Android.Runtime.Register (".ctor", "()V", "")]
        public unsafe NativeDataCaptureContextSettings () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Handle is non-zero when the Java object already exists and this constructor runs for
            // it. Returning here keeps a second Java instance from being made.
            if (Handle != IntPtr.Zero)
                return;

            try {
                // GetType() is passed rather than this class, so a managed subclass gets a Java
                // instance of its own peer class.
                var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
                // TransferLocalRef makes this wrapper the owner of the returned local reference,
                // which it keeps as its Handle.
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                // Finishes the ()V construction begun by StartCreateInstance. It comes after
                // SetHandle, so it receives this as an already bound instance.
                _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
            } finally {
            }
        }

        
        /// <summary>
        /// Abstract Java getter and setter pair. A Java call to getAnalyticsSettings or
        /// setAnalyticsSettings on a managed subclass lands in the n_ handlers below, which then
        /// use this property.
        /// </summary>
        public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Analytics.NativeAnalyticsSettings? AnalyticsSettings { [Register ("getAnalyticsSettings", "()Lcom/evsanix/datacapture/core/internal/sdk/analytics/NativeAnalyticsSettings;", "GetGetAnalyticsSettingsHandler")] get; [Register ("setAnalyticsSettings", "(Lcom/evsanix/datacapture/core/internal/sdk/analytics/NativeAnalyticsSettings;)V", "GetSetAnalyticsSettings_Lcom_evsanix_datacapture_core_internal_sdk_analytics_NativeAnalyticsSettings_Handler")] set; }

        
        /// <summary>
        /// String property whose value subclasses supply. A null value leaves the getter handler as
        /// a zero handle, which Java receives as null.
        /// </summary>
        public abstract string? EnabledCpusBitset { [Register ("getEnabledCpusBitset", "()Ljava/lang/String;", "GetGetEnabledCpusBitsetHandler")] get; [Register ("setEnabledCpusBitset", "(Ljava/lang/String;)V", "GetSetEnabledCpusBitset_Ljava_lang_String_Handler")] set; }

        
        /// <summary>
        /// A Java int maps directly to a C# int, so the handlers pass this value through unchanged.
        /// </summary>
        public abstract int NumberOfEngineThreads { [Register ("getNumberOfEngineThreads", "()I", "GetGetNumberOfEngineThreadsHandler")] get; [Register ("setNumberOfEngineThreads", "(I)V", "GetSetNumberOfEngineThreads_IHandler")] set; }

        
        /// <summary>
        /// Cached delegate that the runtime receives for getAnalyticsSettings. It stays null until
        /// first requested.
        /// </summary>
        static Delegate? cb_getAnalyticsSettings;
#pragma warning disable 0169
        /// <summary>
        /// The Register attribute names this method, and the runtime finds it by that name when it
        /// binds the Java method to managed code. No C# code in this class calls it.
        /// </summary>
        static Delegate GetGetAnalyticsSettingsHandler ()
        {
            // The delegate is built once and then reused. _JniMarshal_PP_L describes the handler's
            // shape: two pointers in (JNI env and this) and one object reference out.
            // JNINativeWrapper wraps the delegate so that managed exceptions are handled at the
            // JNI boundary.
            if (cb_getAnalyticsSettings == null)
                cb_getAnalyticsSettings = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAnalyticsSettings);
            return cb_getAnalyticsSettings;
        }

        /// <summary>
        /// Runs when Java calls getAnalyticsSettings on an object whose peer is managed.
        /// </summary>
        static IntPtr n_GetAnalyticsSettings (IntPtr jnienv, IntPtr native__this)
        {
            // With DoNotTransfer, the caller keeps ownership of the Java this reference. GetObject
            // only looks up the managed peer for it.
            var __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // ToLocalJniHandle gives Java a new local reference to the returned object, or
            // IntPtr.Zero when the property is null.
            return JNIEnv.ToLocalJniHandle (__this.AnalyticsSettings);
        }
#pragma warning restore 0169

        
        static Delegate? cb_setAnalyticsSettings_Lcom_evsanix_datacapture_core_internal_sdk_analytics_NativeAnalyticsSettings_;
#pragma warning disable 0169
        static Delegate GetSetAnalyticsSettings_Lcom_evsanix_datacapture_core_internal_sdk_analytics_NativeAnalyticsSettings_Handler ()
        {
            if (cb_setAnalyticsSettings_Lcom_evsanix_datacapture_core_internal_sdk_analytics_NativeAnalyticsSettings_ == null)
                cb_setAnalyticsSettings_Lcom_evsanix_datacapture_core_internal_sdk_analytics_NativeAnalyticsSettings_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetAnalyticsSettings_Lcom_evsanix_datacapture_core_internal_sdk_analytics_NativeAnalyticsSettings_);
            return cb_setAnalyticsSettings_Lcom_evsanix_datacapture_core_internal_sdk_analytics_NativeAnalyticsSettings_;
        }

        /// <summary>
        /// Setter counterpart. _JniMarshal_PPL_V takes env, this and one object reference, and
        /// returns nothing.
        /// </summary>
        static void n_SetAnalyticsSettings_Lcom_evsanix_datacapture_core_internal_sdk_analytics_NativeAnalyticsSettings_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The Java argument is wrapped without taking over its reference. A zero handle gives
            // null, which is stored as it is.
            var p0 = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Analytics.NativeAnalyticsSettings> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.AnalyticsSettings = p0;
        }
#pragma warning restore 0169

        
        static Delegate? cb_getEnabledCpusBitset;
#pragma warning disable 0169
        static Delegate GetGetEnabledCpusBitsetHandler ()
        {
            if (cb_getEnabledCpusBitset == null)
                cb_getEnabledCpusBitset = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetEnabledCpusBitset);
            return cb_getEnabledCpusBitset;
        }

        static IntPtr n_GetEnabledCpusBitset (IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // NewString builds a Java string from the property value for Java to receive.
            return JNIEnv.NewString (__this.EnabledCpusBitset);
        }
#pragma warning restore 0169

        
        static Delegate? cb_setEnabledCpusBitset_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetSetEnabledCpusBitset_Ljava_lang_String_Handler ()
        {
            if (cb_setEnabledCpusBitset_Ljava_lang_String_ == null)
                cb_setEnabledCpusBitset_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetEnabledCpusBitset_Ljava_lang_String_);
            return cb_setEnabledCpusBitset_Ljava_lang_String_;
        }

        static void n_SetEnabledCpusBitset_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // Converts the Java string argument to a .NET string and leaves the caller's reference
            // untouched.
            var p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
            __this.EnabledCpusBitset = p0;
        }
#pragma warning restore 0169

        
        static Delegate? cb_getNumberOfEngineThreads;
#pragma warning disable 0169
        static Delegate GetGetNumberOfEngineThreadsHandler ()
        {
            if (cb_getNumberOfEngineThreads == null)
                cb_getNumberOfEngineThreads = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetNumberOfEngineThreads);
            return cb_getNumberOfEngineThreads;
        }

        static int n_GetNumberOfEngineThreads (IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // Ints need no conversion, so the value goes straight back; the _JniMarshal_PP_I shape
            // returns a plain int.
            return __this.NumberOfEngineThreads;
        }
#pragma warning restore 0169

        
        static Delegate? cb_setNumberOfEngineThreads_I;
#pragma warning disable 0169
        static Delegate GetSetNumberOfEngineThreads_IHandler ()
        {
            if (cb_setNumberOfEngineThreads_I == null)
                cb_setNumberOfEngineThreads_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetNumberOfEngineThreads_I);
            return cb_setNumberOfEngineThreads_I;
        }

        /// <summary>
        /// _JniMarshal_PPI_V: the int arrives by value, not as a reference, so no lookup is needed
        /// for it.
        /// </summary>
        static void n_SetNumberOfEngineThreads_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.NumberOfEngineThreads = p0;
        }
#pragma warning restore 0169

        /// <summary>
        /// Calls Java's static create() and wraps the result in a managed object.
        /// </summary>
        [global::Android.Runtime.Register ("create", "()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextSettings;", "")]
        public static unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextSettings? Create ()
        {
            try {
                // The lookup key is the Java method name and its JNI signature joined by a dot.
                // The null argument means the method takes no arguments.
                var __rm = _members.StaticMethods.InvokeObjectMethod ("create.()Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextSettings;", null);
                // TransferLocalRef hands the returned local reference to the wrapper. A null Java
                // result gives null here.
                return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextSettings> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        
        /// <summary>
        /// Abstract keyed setters: p0 is the property name and p1 its value. Java calls reach these
        /// setters through the n_ handlers below.
        /// </summary>
        [Register ("setBoolProperty", "(Ljava/lang/String;Z)V", "GetSetBoolProperty_Ljava_lang_String_ZHandler")]
        public abstract void SetBoolProperty (string p0, bool p1);

        
        static Delegate? cb_setBoolProperty_Ljava_lang_String_Z;
#pragma warning disable 0169
        static Delegate GetSetBoolProperty_Ljava_lang_String_ZHandler ()
        {
            if (cb_setBoolProperty_Ljava_lang_String_Z == null)
                cb_setBoolProperty_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZ_V) n_SetBoolProperty_Ljava_lang_String_Z);
            return cb_setBoolProperty_Ljava_lang_String_Z;
        }

        /// <summary>
        /// _JniMarshal_PPLZ_V takes env, this, the name reference and a bool passed by value.
        /// </summary>
        static void n_SetBoolProperty_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The name arrives as a Java string reference and is converted before the override is
            // called.
            var p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
            __this.SetBoolProperty (p0, p1);
        }
#pragma warning restore 0169

        
        /// <summary>
        /// Float variant of the keyed setter. It follows the same flow as SetBoolProperty, with F
        /// in the signature.
        /// </summary>
        [Register ("setFloatProperty", "(Ljava/lang/String;F)V", "GetSetFloatProperty_Ljava_lang_String_FHandler")]
        public abstract void SetFloatProperty (string p0, float p1);

        
        static Delegate? cb_setFloatProperty_Ljava_lang_String_F;
#pragma warning disable 0169
        static Delegate GetSetFloatProperty_Ljava_lang_String_FHandler ()
        {
            if (cb_setFloatProperty_Ljava_lang_String_F == null)
                cb_setFloatProperty_Ljava_lang_String_F = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLF_V) n_SetFloatProperty_Ljava_lang_String_F);
            return cb_setFloatProperty_Ljava_lang_String_F;
        }

        static void n_SetFloatProperty_Ljava_lang_String_F (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, float p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
            __this.SetFloatProperty (p0, p1);
        }
#pragma warning restore 0169

        
        /// <summary>
        /// Int variant of the keyed setter. The value crosses JNI as a plain int.
        /// </summary>
        [Register ("setIntProperty", "(Ljava/lang/String;I)V", "GetSetIntProperty_Ljava_lang_String_IHandler")]
        public abstract void SetIntProperty (string p0, int p1);

        
        static Delegate? cb_setIntProperty_Ljava_lang_String_I;
#pragma warning disable 0169
        static Delegate GetSetIntProperty_Ljava_lang_String_IHandler ()
        {
            if (cb_setIntProperty_Ljava_lang_String_I == null)
                cb_setIntProperty_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_SetIntProperty_Ljava_lang_String_I);
            return cb_setIntProperty_Ljava_lang_String_I;
        }

        static void n_SetIntProperty_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
            __this.SetIntProperty (p0, p1);
        }
#pragma warning restore 0169

        
        /// <summary>
        /// Both arguments are Java strings, so the handler shape is _JniMarshal_PPLL_V.
        /// </summary>
        [Register ("setStringProperty", "(Ljava/lang/String;Ljava/lang/String;)V", "GetSetStringProperty_Ljava_lang_String_Ljava_lang_String_Handler")]
        public abstract void SetStringProperty (string p0, string p1);

        
        static Delegate? cb_setStringProperty_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetSetStringProperty_Ljava_lang_String_Ljava_lang_String_Handler ()
        {
            if (cb_setStringProperty_Ljava_lang_String_Ljava_lang_String_ == null)
                cb_setStringProperty_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_SetStringProperty_Ljava_lang_String_Ljava_lang_String_);
            return cb_setStringProperty_Ljava_lang_String_Ljava_lang_String_;
        }

        static void n_SetStringProperty_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
            // Each string argument is converted on its own, and neither reference is released
            // here.
            var p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer)!;
            __this.SetStringProperty (p0, p1);
        }
#pragma warning restore 0169
    }
}
