/*
 * Wraps a Java builder class through JNI so managed code can configure and create a
 * DataCaptureContext. The license-key constructor creates the Java object. DeviceName, ExternalId,
 * FrameworkName, FrameworkVersion and Settings each invoke the matching Java method and wrap the
 * builder it returns, so the calls can be chained. Build then asks the Java builder for the
 * context. Every call resolves through the shared _members table, which is keyed by the Java class
 * name and looks up methods by their name-and-signature strings.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.Capture
{
    [Register("com/evsanix/datacapture/core/capture/DataCaptureContextBuilder", DoNotGenerateAcw = true)]
    public sealed class DataCaptureContextBuilder : Java.Lang.Object
    {
        /// <summary>
        /// Caches JNI class and method lookups for the Java class named here; every member call
        /// below goes through it, so the class path must match the Java type exactly.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers(
            "com/evsanix/datacapture/core/capture/DataCaptureContextBuilder",
            typeof(DataCaptureContextBuilder)
        );

        internal static IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers => _members;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override Type ThresholdType => _members.ManagedPeerType;

        /// <summary>
        /// The binding runtime uses this to wrap an existing Java object; transfer says whether
        /// this wrapper takes over the given reference.
        /// </summary>
        internal DataCaptureContextBuilder(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "(Ljava/lang/String;)V", "")]
        public unsafe DataCaptureContextBuilder(string licenseKey)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle means a Java object is already attached to this wrapper, so a
            // second one must not be created.
            if (Handle != IntPtr.Zero)
                return;

            // The managed string is copied into a Java string local reference, which the finally
            // block releases whether or not construction throws.
            var nativeLicenseKey = JNIEnv.NewString(licenseKey);
            try
            {
                JniArgumentValue* arguments = stackalloc JniArgumentValue[1];
                arguments[0] = new JniArgumentValue(nativeLicenseKey);
                // Creation runs in three steps: allocate the Java object, attach its handle to
                // this wrapper (taking over the local reference), then run the Java (String)
                // constructor. The handle must be set before FinishCreateInstance, which acts on
                // this.
                var reference = _members.InstanceMethods.StartCreateInstance("(Ljava/lang/String;)V", GetType(), arguments);
                SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance("(Ljava/lang/String;)V", this, arguments);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(nativeLicenseKey);
            }
        }

        [Register("build", "()Lcom/evsanix/datacapture/core/capture/DataCaptureContext;", "")]
        public unsafe DataCaptureContext Build()
        {
            // Calls the Java build method non-virtually, with no arguments.
            var reference = _members.InstanceMethods.InvokeNonvirtualObjectMethod(
                "build.()Lcom/evsanix/datacapture/core/capture/DataCaptureContext;",
                this,
                null
            );
            // The returned local reference is handed to the new wrapper, which takes ownership of
            // it.
            return Java.Lang.Object.GetObject<DataCaptureContext>(reference.Handle, JniHandleOwnership.TransferLocalRef);
        }

        [Register("deviceName", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/capture/DataCaptureContextBuilder;", "")]
        public DataCaptureContextBuilder DeviceName(string deviceName) =>
            InvokeWithString(
                "deviceName.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/capture/DataCaptureContextBuilder;",
                deviceName
            );

        [Register("externalId", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/capture/DataCaptureContextBuilder;", "")]
        public DataCaptureContextBuilder ExternalId(string externalId) =>
            InvokeWithString(
                "externalId.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/capture/DataCaptureContextBuilder;",
                externalId
            );

        /// <summary>
        /// Internal, so only code in this assembly can set the framework name; otherwise it matches
        /// the other string setters.
        /// </summary>
        [Register("frameworkName", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/capture/DataCaptureContextBuilder;", "")]
        internal DataCaptureContextBuilder FrameworkName(string frameworkName) =>
            InvokeWithString(
                "frameworkName.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/capture/DataCaptureContextBuilder;",
                frameworkName
            );

        [Register("frameworkVersion", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/capture/DataCaptureContextBuilder;", "")]
        public DataCaptureContextBuilder FrameworkVersion(string frameworkVersion) =>
            InvokeWithString(
                "frameworkVersion.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/capture/DataCaptureContextBuilder;",
                frameworkVersion
            );

        [Register("settings", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContextSettings;)Lcom/evsanix/datacapture/core/capture/DataCaptureContextBuilder;", "")]
        public unsafe DataCaptureContextBuilder Settings(DataCaptureContextSettings settings)
        {
            try
            {
                JniArgumentValue* arguments = stackalloc JniArgumentValue[1];
                // A null settings object is passed to Java as a null reference.
                arguments[0] = new JniArgumentValue(settings == null ? IntPtr.Zero : settings.Handle);
                var reference = _members.InstanceMethods.InvokeNonvirtualObjectMethod(
                    "settings.(Lcom/evsanix/datacapture/core/capture/DataCaptureContextSettings;)Lcom/evsanix/datacapture/core/capture/DataCaptureContextBuilder;",
                    this,
                    arguments
                );
                return Java.Lang.Object.GetObject<DataCaptureContextBuilder>(reference.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                // Keeps the settings wrapper from being collected until the Java call has
                // returned, so its handle stays valid during the call.
                GC.KeepAlive(settings);
            }
        }

        /// <summary>
        /// Shared body of the four string setters. The method argument is the Java method name
        /// followed by its JNI signature, for example
        /// "deviceName.(Ljava/lang/String;)L...DataCaptureContextBuilder;". The builder returned by
        /// the Java method is wrapped and returned so calls can chain.
        /// </summary>
        unsafe DataCaptureContextBuilder InvokeWithString(string method, string value)
        {
            var nativeValue = JNIEnv.NewString(value);
            try
            {
                JniArgumentValue* arguments = stackalloc JniArgumentValue[1];
                arguments[0] = new JniArgumentValue(nativeValue);
                var reference = _members.InstanceMethods.InvokeNonvirtualObjectMethod(method, this, arguments);
                return Java.Lang.Object.GetObject<DataCaptureContextBuilder>(reference.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                // Releases the Java string both on success and on exception.
                JNIEnv.DeleteLocalRef(nativeValue);
            }
        }
    }
}
