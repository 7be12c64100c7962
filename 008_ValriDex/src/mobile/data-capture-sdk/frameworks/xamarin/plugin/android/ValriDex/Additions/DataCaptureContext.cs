/*
 * Wraps an existing Java data-capture context class so .NET code can call it through JNI. Static
 * factories create a builder or context from a license key, and instance methods forward
 * frame-source, mode, settings and listener calls to the Java object, marshalling arguments by
 * handle. The C# events are adapters: every context-level event shares one listener implementor
 * held through `weak_implementor_AddContextListener`, and both frame-processing events share
 * another held through `weak_implementor_AddFrameListener`. Those implementors are registered with
 * the Java side through the internal register methods. On dispose, any implementors that are still
 * alive are unregistered before the Java peer is released.
 */
using System;
using System.Threading.Tasks;
using Android.Runtime;
using Java.Interop;
using Evsanix.DataCapture.Core.Additions;
using Evsanix.DataCapture.Core.Capture;
using Evsanix.DataCapture.Core.License;
using Evsanix.DataCapture.Core.Source;

namespace Evsanix.DataCapture.Core.Capture
{
    /// <summary>
    /// DoNotGenerateAcw binds this type to the already existing Java class, so no Android callable
    /// wrapper is generated for it.
    /// </summary>
    [Register("com/evsanix/datacapture/core/capture/DataCaptureContext", DoNotGenerateAcw = true)]
    public sealed class DataCaptureContext : Java.Lang.Object
    {
        /// <summary>
        /// JNI member cache for the Java class. Every field read and method call in this type looks
        /// up its member here by the "name.signature" strings passed to it.
        /// </summary>
        private static readonly JniPeerMembers _members =
            new XAPeerMembers("com/evsanix/datacapture/core/capture/DataCaptureContext", typeof(DataCaptureContext));

        /// <summary>
        /// Weak handle to the one frame-listener implementor that backs both frame-processing
        /// events. Being weak, this field alone does not keep the implementor alive.
        /// </summary>
        private WeakReference weak_implementor_AddFrameListener;
        /// <summary>
        /// Weak handle to the one context-listener implementor that backs FrameSourceChanged,
        /// ModeAdded, ModeRemoved and StatusChanged.
        /// </summary>
        private WeakReference weak_implementor_AddContextListener;

        /// <summary>
        /// Wraps a Java reference that already exists; `transfer` tells the base class whether it
        /// takes ownership of the passed handle.
        /// </summary>
        internal DataCaptureContext(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Raw JNI handle of the Java class, the same handle ThresholdClass returns.
        /// </summary>
        internal static IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers => _members;

        /// <summary>
        /// The binding runtime compares these threshold values with the runtime type, so calls made
        /// on this class or on subclasses go to the right Java class.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected override Type ThresholdType => _members.ManagedPeerType;

        /// <summary>
        /// Completes the task only once the Java side runs the runnable passed as `whenDone`. If
        /// the Java side never calls it, the task never completes. The bool result is ignored; it
        /// exists only because TaskCompletionSource needs a type argument.
        /// </summary>
        public Task SetFrameSourceAsync(IFrameSource frameSource)
        {
            // The bool type argument is needed only to use TaskCompletionSource; callers see a
            // plain Task.
            var tcs = new TaskCompletionSource<bool>();
            // The lambda runs when Java calls the runnable, setting the result and so resuming
            // anyone awaiting the task.
            SetFrameSourceInternal(frameSource, new Runnable(() => tcs.SetResult(true)));
            return tcs.Task;
        }

        /// <summary>
        /// Device ID value to be used when no custom device ID is provided to DataCaptureContext.
        /// This DeviceId value will not be shared across debugging sessions.
        /// </summary>
        [Register("DEVICE_ID")]
        public static string DeviceId
        {
            // Reads the Java static String field DEVICE_ID and converts it to a managed string.
            // TransferLocalRef lets GetString free the local reference once it has copied the
            // text.
            get => Android.Runtime.JNIEnv.GetString(
                _members.StaticFields.GetObjectValue("DEVICE_ID.Ljava/lang/String;").Handle,
                Android.Runtime.JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>
        /// Create a builder for the given license key to configure and create a data capture context.
        /// The builder has to be created with the license key that was received together with the SDK
        /// and is unique to your app.
        /// The returned builder will have the current framework name and the current framework version.
        /// To create a data capture context for a specific plugin, use the <see cref="Builder(string, string)"/> overload.
        /// </summary>
        public static DataCaptureContextBuilder Builder(string licenseKey) =>
            BuilderInternal(licenseKey.RequireNotNull(nameof(licenseKey)))
                .FrameworkName(PluginInfo.FrameworkName)
                .FrameworkVersion(GetFrameworkVersion());

        /// <summary>
        /// Create a builder for the given license key to configure and create a data capture context.
        /// The builder has to be created with the license key that was received together with the SDK
        /// and is unique to your app.
        /// <para>
        /// You should use the <see cref="Builder(string)"/> overload instead since it automatically uses
        /// the correct framework name and framework version.
        /// </para>
        /// </summary>
        public static DataCaptureContextBuilder Builder(string licenseKey, string frameworkName) =>
            BuilderInternal(licenseKey.RequireNotNull(nameof(licenseKey)))
                .FrameworkName(frameworkName)
                .FrameworkVersion(GetFrameworkVersion());

        /// <summary>
        /// Both ForLicenseKey overloads go through Builder, so they also check licenseKey for null
        /// and stamp the framework name and version before Build. They do not call the
        /// ForLicenseKeyInternal bindings further down.
        /// </summary>
        public static DataCaptureContext ForLicenseKey(string licenseKey) =>
            Builder(licenseKey).Build();

        public static DataCaptureContext ForLicenseKey(string licenseKey, string frameworkName) =>
            Builder(licenseKey, frameworkName).Build();

        /// <summary>
        /// Public registration goes straight to the Java addListener binding. The event accessors
        /// below reach this same method through EventHelper.
        /// </summary>
        public void AddListener(IDataCaptureContextListener listener)
        {
            RegisterContextListener(listener);
        }

        /// <summary>
        /// Forwards to the Java removeListener binding; a listener that is not registered is passed
        /// along as is.
        /// </summary>
        public void RemoveListener(IDataCaptureContextListener listener)
        {
            UnregisterContextListener(listener);
        }

        /// <summary>
        /// Frame-listener counterpart of AddListener, bound to the Java addFrameListener.
        /// </summary>
        public void AddFrameListener(IDataCaptureContextFrameListener listener)
        {
            RegisterFrameListener(listener);
        }

        /// <summary>
        /// Frame-listener counterpart of RemoveListener.
        /// </summary>
        public void RemoveFrameListener(IDataCaptureContextFrameListener listener)
        {
            UnregisterFrameListener(listener);
        }

        /// <summary>
        /// Each read builds a new managed LicenseInfo around the Java object. If the Java getter
        /// returns null, the result is null and no wrapper is built.
        /// </summary>
        public LicenseInfo LicenseInfo =>
            LicenseInfoInternal is { } licenseInfoJava ? new LicenseInfo(licenseInfoJava) : null;

        /// <summary>
        /// Unregistering must happen before base.Dispose, because the Unregister calls pass this
        /// object's Java handle, which base disposal releases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Runs only on explicit disposal and only if an implementor was created and has not
            // been collected yet; otherwise there is nothing to unregister.
            if (disposing && weak_implementor_AddContextListener is not null &&
                weak_implementor_AddContextListener.Target is not null)
            {
                UnregisterContextListener(weak_implementor_AddContextListener.Target as IDataCaptureContextListener);
            }
            // Same check for the frame-listener implementor; the two kinds are checked
            // independently, so either, both or neither may be unregistered.
            if (disposing && weak_implementor_AddFrameListener is not null &&
                weak_implementor_AddFrameListener.Target is not null)
            {
                UnregisterFrameListener(weak_implementor_AddFrameListener.Target as IDataCaptureContextFrameListener);
            }
            // Releases the Java peer last, after both unregister calls have used this object's
            // handle.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Version string passed to the builder: the runtime description from
        /// RuntimeInformation.FrameworkDescription, i.e. the name and version of the running .NET
        /// runtime.
        /// </summary>
        private static string GetFrameworkVersion()
        {
            return System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription;
        }

        /// <summary>
        /// Adapts the Java frame-listener callback to a C# event. This event and
        /// FrameProcessingStarted share the implementor held in weak_implementor_AddFrameListener.
        /// </summary>
        public event EventHandler<FrameProcessingEventArgs> FrameProcessingFinished
        {
            add
            {
                // Passes the shared weak field by ref, a factory for a new implementor, the Java
                // registration method, and a lambda that attaches this handler to the implementor.
                EventHelper.AddEventHandler(
                    ref weak_implementor_AddFrameListener,
                    CreateIDataCaptureContextFrameListenerImplementor,
                    AddFrameListener,
                    h => h.OnFrameProcessingFinishedHandler += value);
            }
            remove
            {
                // Passes IsEmpty and RemoveFrameListener to EventHelper along with a lambda that
                // detaches this handler from the shared implementor.
                EventHelper.RemoveEventHandler<IDataCaptureContextFrameListener, DataCaptureContextFrameListenerImplementor>(
                    ref weak_implementor_AddFrameListener,
                    DataCaptureContextFrameListenerImplementor.IsEmpty,
                    RemoveFrameListener,
                    h => h.OnFrameProcessingFinishedHandler -= value
                );
            }
        }

        /// <summary>
        /// Same wiring as FrameProcessingFinished, but targets the started-handler slot of the same
        /// shared implementor.
        /// </summary>
        public event EventHandler<FrameProcessingEventArgs> FrameProcessingStarted
        {
            add
            {
                EventHelper.AddEventHandler(
                    ref weak_implementor_AddFrameListener,
                    CreateIDataCaptureContextFrameListenerImplementor,
                    AddFrameListener,
                    h => h.OnFrameProcessingStartedHandler += value);
            }
            remove
            {
                EventHelper.RemoveEventHandler<IDataCaptureContextFrameListener, DataCaptureContextFrameListenerImplementor>(
                    ref weak_implementor_AddFrameListener,
                    DataCaptureContextFrameListenerImplementor.IsEmpty,
                    RemoveFrameListener,
                    h => h.OnFrameProcessingStartedHandler -= value
                );
            }
        }

        /// <summary>
        /// Factory given to EventHelper; the new implementor gets this context.
        /// </summary>
        private DataCaptureContextFrameListenerImplementor CreateIDataCaptureContextFrameListenerImplementor()
            => new DataCaptureContextFrameListenerImplementor(this);

        /// <summary>
        /// First of the four context-listener events. All four pass
        /// weak_implementor_AddContextListener and AddListener, so they all attach their handlers
        /// to the same implementor object.
        /// </summary>
        public event EventHandler<FrameSourceChangedEventArgs> FrameSourceChanged
        {
            add
            {
                // Attaches the handler to the frame-source-changed slot of the shared context
                // implementor, creating and registering it through the factory and AddListener as
                // EventHelper requires.
                EventHelper.AddEventHandler(
                    ref weak_implementor_AddContextListener,
                    CreateIDataCaptureContextListenerImplementor,
                    AddListener,
                    h => h.OnFrameSourceChangedHandler += value);
            }

            remove
            {
                // IsEmpty and RemoveListener go to EventHelper alongside the detach lambda; all
                // four context events pass the same pair.
                EventHelper.RemoveEventHandler<IDataCaptureContextListener, DataCaptureContextListenerImplementor>(
                    ref weak_implementor_AddContextListener,
                    DataCaptureContextListenerImplementor.IsEmpty,
                    RemoveListener,
                    h => h.OnFrameSourceChangedHandler -= value);
            }
        }

        /// <summary>
        /// Fed by the same shared context implementor; only the handler slot differs.
        /// </summary>
        public event EventHandler<ModeChangedEventArgs> ModeAdded
        {
            add
            {
                EventHelper.AddEventHandler(
                    ref weak_implementor_AddContextListener,
                    CreateIDataCaptureContextListenerImplementor,
                    AddListener,
                    h => h.OnModeAddedHandler += value);
            }

            remove
            {
                EventHelper.RemoveEventHandler<IDataCaptureContextListener, DataCaptureContextListenerImplementor>(
                    ref weak_implementor_AddContextListener,
                    DataCaptureContextListenerImplementor.IsEmpty,
                    RemoveListener,
                    h => h.OnModeAddedHandler -= value);
            }
        }

        /// <summary>
        /// Same pattern as ModeAdded, using the mode-removed slot.
        /// </summary>
        public event EventHandler<ModeChangedEventArgs> ModeRemoved
        {
            add
            {
                EventHelper.AddEventHandler(
                    ref weak_implementor_AddContextListener,
                    CreateIDataCaptureContextListenerImplementor,
                    AddListener,
                    h => h.OnModeRemovedHandler += value);
            }

            remove
            {
                EventHelper.RemoveEventHandler<IDataCaptureContextListener, DataCaptureContextListenerImplementor>(
                    ref weak_implementor_AddContextListener,
                    DataCaptureContextListenerImplementor.IsEmpty,
                    RemoveListener, h => h.OnModeRemovedHandler -= value);
            }
        }

        /// <summary>
        /// Same pattern, using the status-changed slot of the shared context implementor.
        /// </summary>
        public event EventHandler<StatusChangedEventArgs> StatusChanged
        {
            add
            {
                EventHelper.AddEventHandler(
                    ref weak_implementor_AddContextListener,
                    CreateIDataCaptureContextListenerImplementor,
                    AddListener,
                    h => h.OnStatusChangedHandler += value);
            }

            remove
            {
                EventHelper.RemoveEventHandler<IDataCaptureContextListener, DataCaptureContextListenerImplementor>(
                    ref weak_implementor_AddContextListener,
                    DataCaptureContextListenerImplementor.IsEmpty,
                    RemoveListener,
                    h => h.OnStatusChangedHandler -= value);
            }
        }

        /// <summary>
        /// Factory given to EventHelper for the context-listener implementor; it gets this context.
        /// </summary>
        private DataCaptureContextListenerImplementor CreateIDataCaptureContextListenerImplementor()
            => new DataCaptureContextListenerImplementor(this);

        /// <summary>
        /// Calls the Java getFrameSource getter each time it is read; nothing is cached on the
        /// managed side.
        /// </summary>
        public IFrameSource FrameSource
        {
            [Register("getFrameSource", "()Lcom/evsanix/datacapture/core/source/FrameSource;", "")]
            get
            {
                // The empty argument list matches the "()" in the JNI signature.
                var result = _members.InstanceMethods.InvokeNonvirtualObjectMethod(
                    "getFrameSource.()Lcom/evsanix/datacapture/core/source/FrameSource;", this, null);
                // GetObject returns the existing managed peer for the handle or makes one, and
                // returns null for a null Java reference.
                return Java.Lang.Object.GetObject<IFrameSource>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Raw Java LicenseInfo, read by the public LicenseInfo property, which wraps it.
        /// </summary>
        internal Com.Evsanix.DataCapture.Core.Internal.License.LicenseInfo LicenseInfoInternal
        {
            [Register("getLicenseInfo", "()Lcom/evsanix/datacapture/core/license/LicenseInfo;", "")]
            get
            {
                var result = _members.InstanceMethods.InvokeNonvirtualObjectMethod(
                    "getLicenseInfo.()Lcom/evsanix/datacapture/core/license/LicenseInfo;", this, null);
                // TransferLocalRef gives the returned local reference to the wrapper so it is not
                // leaked.
                return Java.Lang.Object.GetObject<Com.Evsanix.DataCapture.Core.Internal.License.LicenseInfo>(
                    result.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Shared body for AddFrameListener and the frame events. The listener must be a
        /// Java.Lang.Object; the cast to read its handle throws otherwise.
        /// </summary>
        [Register("addFrameListener", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContextFrameListener;)V", "")]
        internal unsafe void RegisterFrameListener(IDataCaptureContextFrameListener listener)
        {
            try
            {
                // One-slot JNI argument array on the stack, sized to the single parameter in the
                // signature.
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                // A null listener is passed as IntPtr.Zero, which the Java method receives as
                // null.
                args[0] = new JniArgumentValue(listener == null ? IntPtr.Zero : ((Java.Lang.Object)listener).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod(
                    "addFrameListener.(Lcom/evsanix/datacapture/core/capture/DataCaptureContextFrameListener;)V", this, args);
            }
            finally
            {
                // Keeps the managed listener, and so its handle, alive until the JNI call has
                // returned.
                GC.KeepAlive(listener);
            }
        }

        /// <summary>
        /// Same marshalling as RegisterFrameListener, for context listeners; used by AddListener
        /// and the four context events.
        /// </summary>
        [Register("addListener", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContextListener;)V", "")]
        internal unsafe void RegisterContextListener(IDataCaptureContextListener listener)
        {
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(listener == null ? IntPtr.Zero : ((Java.Lang.Object)listener).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod(
                    "addListener.(Lcom/evsanix/datacapture/core/capture/DataCaptureContextListener;)V", this, args);
            }
            finally
            {
                GC.KeepAlive(listener);
            }
        }

        /// <summary>
        /// Passes the mode by its Java handle; null becomes Java null, and a mode that is not a
        /// Java.Lang.Object makes the cast throw.
        /// </summary>
        [Register("addMode", "(Lcom/evsanix/datacapture/core/capture/DataCaptureMode;)V", "")]
        public unsafe void AddMode(IDataCaptureMode mode)
        {
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(mode == null ? IntPtr.Zero : ((Java.Lang.Object)mode).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod(
                    "addMode.(Lcom/evsanix/datacapture/core/capture/DataCaptureMode;)V", this, args);
            }
            finally
            {
                GC.KeepAlive(mode);
            }
        }

        /// <summary>
        /// Unlike the other instance calls here, this and Release use InvokeAbstractVoidMethod
        /// instead of a nonvirtual call.
        /// </summary>
        [Register("applySettings", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContextSettings;)V", "")]
        public unsafe void ApplySettings(DataCaptureContextSettings settings)
        {
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                // Settings is already a Java.Lang.Object, so its handle is read without a cast.
                args[0] = new JniArgumentValue(settings == null ? IntPtr.Zero : settings.Handle);
                _members.InstanceMethods.InvokeAbstractVoidMethod(
                    "applySettings.(Lcom/evsanix/datacapture/core/capture/DataCaptureContextSettings;)V", this, args);
            }
            finally
            {
                GC.KeepAlive(settings);
            }
        }

        /// <summary>
        /// Static Java factory behind both Builder overloads; they check licenseKey for null before
        /// calling it.
        /// </summary>
        [Register("builder", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/capture/DataCaptureContextBuilder;", "")]
        internal static unsafe DataCaptureContextBuilder BuilderInternal(string licenseKey)
        {
            // Creates a JNI local reference for the Java string; it has to be freed by hand, which
            // the finally block does.
            IntPtr nativeLicenseKey = Android.Runtime.JNIEnv.NewString(licenseKey);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(nativeLicenseKey);
                var result = _members.StaticMethods.InvokeObjectMethod(
                    "builder.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/capture/DataCaptureContextBuilder;", args);
                // The builder wrapper takes ownership of the returned local reference.
                return Java.Lang.Object.GetObject<DataCaptureContextBuilder>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                // Frees the key's local reference whether the call returned or threw.
                Android.Runtime.JNIEnv.DeleteLocalRef(nativeLicenseKey);
            }
        }

        /// <summary>
        /// Binding for the single-argument Java forLicenseKey factory; the public ForLicenseKey
        /// methods go through the builder instead.
        /// </summary>
        [Register("forLicenseKey", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/capture/DataCaptureContext;", "")]
        internal static unsafe DataCaptureContext ForLicenseKeyInternal(string licenseKey)
        {
            IntPtr nativeLicenseKey = Android.Runtime.JNIEnv.NewString(licenseKey);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(nativeLicenseKey);
                var result = _members.StaticMethods.InvokeObjectMethod(
                    "forLicenseKey.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/capture/DataCaptureContext;", args);
                return Java.Lang.Object.GetObject<DataCaptureContext>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                Android.Runtime.JNIEnv.DeleteLocalRef(nativeLicenseKey);
            }
        }

        /// <summary>
        /// Two-string factory; both strings are turned into local references and both are freed in
        /// finally.
        /// </summary>
        [Register("forLicenseKey", "(Ljava/lang/String;Ljava/lang/String;)Lcom/evsanix/datacapture/core/capture/DataCaptureContext;", "")]
        internal static unsafe DataCaptureContext ForLicenseKeyInternal(string licenseKey, string deviceName)
        {
            IntPtr nativeLicenseKey = Android.Runtime.JNIEnv.NewString(licenseKey);
            // Both strings are created before the try; if the second NewString throws, the first
            // reference is not freed here.
            IntPtr nativeDeviceName = Android.Runtime.JNIEnv.NewString(deviceName);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[2];
                args[0] = new JniArgumentValue(nativeLicenseKey);
                args[1] = new JniArgumentValue(nativeDeviceName);
                var result = _members.StaticMethods.InvokeObjectMethod(
                    "forLicenseKey.(Ljava/lang/String;Ljava/lang/String;)Lcom/evsanix/datacapture/core/capture/DataCaptureContext;", args);
                return Java.Lang.Object.GetObject<DataCaptureContext>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                // Frees both argument strings after the call, whatever its outcome.
                Android.Runtime.JNIEnv.DeleteLocalRef(nativeLicenseKey);
                Android.Runtime.JNIEnv.DeleteLocalRef(nativeDeviceName);
            }
        }

        /// <summary>
        /// Calls the Java release method with no arguments. It leaves the managed wrapper and its
        /// listener implementors as they are; Dispose handles those.
        /// </summary>
        [Register("release", "()V", "")]
        public unsafe void Release()
        {
            _members.InstanceMethods.InvokeAbstractVoidMethod("release.()V", this, null);
        }

        /// <summary>
        /// Nonvirtual call to the Java removeAllModes with no arguments.
        /// </summary>
        [Register("removeAllModes", "()V", "")]
        public unsafe void RemoveAllModes()
        {
            _members.InstanceMethods.InvokeNonvirtualVoidMethod("removeAllModes.()V", this, null);
        }

        /// <summary>
        /// Shared body for RemoveFrameListener and the frame-event remove paths, and the call
        /// Dispose uses for the frame implementor.
        /// </summary>
        [Register("removeFrameListener", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContextFrameListener;)V", "")]
        internal unsafe void UnregisterFrameListener(IDataCaptureContextFrameListener listener)
        {
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(listener == null ? IntPtr.Zero : ((Java.Lang.Object)listener).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod(
                    "removeFrameListener.(Lcom/evsanix/datacapture/core/capture/DataCaptureContextFrameListener;)V", this, args);
            }
            finally
            {
                GC.KeepAlive(listener);
            }
        }

        /// <summary>
        /// Shared body for RemoveListener and the context-event remove paths, also called from
        /// Dispose.
        /// </summary>
        [Register("removeListener", "(Lcom/evsanix/datacapture/core/capture/DataCaptureContextListener;)V", "")]
        internal unsafe void UnregisterContextListener(IDataCaptureContextListener listener)
        {
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(listener == null ? IntPtr.Zero : ((Java.Lang.Object)listener).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod(
                    "removeListener.(Lcom/evsanix/datacapture/core/capture/DataCaptureContextListener;)V", this, args);
            }
            finally
            {
                GC.KeepAlive(listener);
            }
        }

        /// <summary>
        /// Same handle marshalling as AddMode, passed to the Java removeMode.
        /// </summary>
        [Register("removeMode", "(Lcom/evsanix/datacapture/core/capture/DataCaptureMode;)V", "")]
        public unsafe void RemoveMode(IDataCaptureMode mode)
        {
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(mode == null ? IntPtr.Zero : ((Java.Lang.Object)mode).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod(
                    "removeMode.(Lcom/evsanix/datacapture/core/capture/DataCaptureMode;)V", this, args);
            }
            finally
            {
                GC.KeepAlive(mode);
            }
        }

        /// <summary>
        /// Binding for the Java setFrameSource with no completion callback; null is passed on as
        /// Java null.
        /// </summary>
        [Register("setFrameSource", "(Lcom/evsanix/datacapture/core/source/FrameSource;)V", "")]
        internal unsafe void SetFrameSourceInternal(IFrameSource frameSource)
        {
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(frameSource == null ? IntPtr.Zero : ((Java.Lang.Object)frameSource).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod(
                    "setFrameSource.(Lcom/evsanix/datacapture/core/source/FrameSource;)V", this, args);
            }
            finally
            {
                GC.KeepAlive(frameSource);
            }
        }

        /// <summary>
        /// Overload that SetFrameSourceAsync uses, with whenDone as the completion callback.
        /// </summary>
        [Register("setFrameSource", "(Lcom/evsanix/datacapture/core/source/FrameSource;Ljava/lang/Runnable;)V", "")]
        internal unsafe void SetFrameSourceInternal(IFrameSource frameSource, Java.Lang.IRunnable whenDone)
        {
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[2];
                args[0] = new JniArgumentValue(frameSource == null ? IntPtr.Zero : ((Java.Lang.Object)frameSource).Handle);
                // A null whenDone is passed as Java null; SetFrameSourceAsync always supplies one.
                args[1] = new JniArgumentValue(whenDone == null ? IntPtr.Zero : ((Java.Lang.Object)whenDone).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod(
                    "setFrameSource.(Lcom/evsanix/datacapture/core/source/FrameSource;Ljava/lang/Runnable;)V", this, args);
            }
            finally
            {
                // Both arguments are kept alive until the JNI call returns, so neither handle can
                // be collected mid-call.
                GC.KeepAlive(frameSource);
                GC.KeepAlive(whenDone);
            }
        }
    }
}
