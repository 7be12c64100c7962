/*
 * Wraps a Java camera object so that managed code can get cameras, read and change their state,
 * and receive frame, state and torch notifications. Static factories call static Java methods and
 * wrap the reference they return. Instance members call Java methods on the wrapped object through
 * the shared _members table, passing managed wrappers as JNI handles and keeping them alive until
 * each call returns. The async methods turn Java completion callbacks into Tasks. The three .NET
 * events sit on two lazily created Java listener objects that are held only weakly: each is
 * registered on first subscription, unregistered once empty, and unregistered on Dispose if it is
 * still alive.
 */
using System;
using System.Threading.Tasks;
using Android.Runtime;
using Java.Interop;
using Evsanix.DataCapture.Core.Additions;

namespace Evsanix.DataCapture.Core.Source
{
    /// <summary>
    /// Ties this managed type to the named Java class. DoNotGenerateAcw means no Java callable
    /// wrapper is generated for it, so instances only ever wrap camera objects created on the Java
    /// side.
    /// </summary>
    [global::Android.Runtime.Register("com/evsanix/datacapture/core/source/Camera", DoNotGenerateAcw=true)]
    public sealed class Camera : global::Java.Lang.Object, global::Evsanix.DataCapture.Core.Source.IFrameSource {
        /// <summary>
        /// Weak handle to the single listener implementor shared by both FrameOutput and
        /// StateChanged. Because it is weak, the Java listener's registration does not keep the
        /// implementor reachable from this wrapper.
        /// </summary>
        WeakReference weak_implementor_AddFrameSourceListener;
        /// <summary>
        /// Weak handle to the implementor behind TorchStateChanged, kept apart from the frame
        /// listener so torch subscriptions register a separate Java listener.
        /// </summary>
        WeakReference weak_implementor_AddTorchStateListener;

        /// <summary>
        /// Parameterless form that reads the static DefaultCameraInternal property. It calls Java
        /// getDefaultCamera with no settings, unlike the overload further down that passes
        /// CameraSettings.
        /// </summary>
        public static Camera GetDefaultCamera ()
        {
            return DefaultCameraInternal;
        }

        /// <summary>
        /// Public read-only face of IsTorchAvailableInternal. Each read makes a new JNI call, so
        /// the value is not cached.
        /// </summary>
        public bool TorchAvailable {
            get { return IsTorchAvailableInternal; }
        }

        /// <summary>
        /// Completes when Java runs the Runnable it was given, so awaiting it waits for the
        /// settings to be applied, not just sent. The task never faults, and it never completes if
        /// the Java side never runs the Runnable.
        /// </summary>
        public Task ApplySettingsAsync (CameraSettings settings)
        {
            var tcs = new TaskCompletionSource<bool> ();
            // The Runnable lambda must outlive this call. GC.KeepAlive in ApplySettingsInternal
            // covers only the duration of the JNI call; after that, the Java side holding the
            // reference is what keeps the callback alive.
            ApplySettingsInternal (settings, new Runnable (() => tcs.SetResult (true)));
            return tcs.Task;
        }

        /// <summary>
        /// Same pattern as ApplySettingsAsync, but the task carries the boolean result the Java
        /// callback reports. The task is never faulted from here.
        /// </summary>
        public Task<bool> SwitchToDesiredStateAsync (FrameSourceState state)
        {
            var tcs = new TaskCompletionSource<bool> ();
            // The BoolCallback is built around a lambda that completes the task with the boolean
            // it receives. TaskCompletionSource.SetResult throws if it is called a second time, so
            // a second invocation of the callback would throw.
            SwitchToDesiredState (state, new BoolCallback (result => tcs.SetResult (result)));
            return tcs.Task;
        }

        /// <summary>
        /// Direct registration path used by the events below as their subscribe step. It can also
        /// be called with any caller-supplied listener.
        /// </summary>
        public void AddListener (IFrameSourceListener listener)
        {
            RegisterFrameSourceListener (listener);
        }

        public void RemoveListener (IFrameSourceListener listener)
        {
            UnregisterFrameSourceListener (listener);
        }

        /// <summary>
        /// Torch counterpart of AddListener. TorchStateChanged uses it to register its implementor.
        /// </summary>
        public void AddTorchListener (ITorchListener listener)
        {
            RegisterTorchStateChangedListener (listener);
        }

        public void RemoveTorchListener (ITorchListener listener)
        {
            UnregisterTorchStateChangedListener (listener);
        }

        /// <summary>
        /// On explicit disposal, unregisters any event implementor that is still alive so the Java
        /// camera stops calling into it. Both checks must run before base.Dispose, because the
        /// remove calls need a live Java handle.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            // The Target check matters because the weak reference may already be cleared. In that
            // case nothing is removed.
            if (disposing && weak_implementor_AddFrameSourceListener != null && weak_implementor_AddFrameSourceListener.Target is IFrameSourceListener frameSourceListener) {
                RemoveListener (frameSourceListener);
            }
            if (disposing && weak_implementor_AddTorchStateListener != null && weak_implementor_AddTorchStateListener.Target is ITorchListener torchListener) {
                RemoveTorchListener (torchListener);
            }
            // Releases the Java handle. No JNI call on this instance can succeed after this point.
            base.Dispose (disposing);
        }

        /// <summary>
        /// Shares its implementor with StateChanged. Subscribing to either event first creates one
        /// FrameSourceListenerImplementor and registers it once. Later subscriptions to either
        /// event only attach another delegate.
        /// </summary>
        public event EventHandler<FrameOutputEventArgs> FrameOutput {
            add {
                // EventHelper reuses the weakly held implementor if it is still alive. Otherwise
                // it creates one with CreateFrameSourceListenerImplementor, registers it through
                // AddListener and stores it in the field. It then attaches the handler.
                EventHelper.AddEventHandler<IFrameSourceListener, FrameSourceListenerImplementor> (
                    ref weak_implementor_AddFrameSourceListener,
                    CreateFrameSourceListenerImplementor,
                    AddListener,
                    __h => __h.OnFrameOutputHandler += value);
            }
            remove {
                // Detaches the handler first. Only if IsEmpty reports that no handlers remain for
                // either event is the implementor unregistered from Java and the weak reference
                // cleared. For example, with one FrameOutput and one StateChanged subscriber,
                // removing the FrameOutput handler leaves the Java listener registered.
                EventHelper.RemoveEventHandler<IFrameSourceListener, FrameSourceListenerImplementor> (
                    ref weak_implementor_AddFrameSourceListener,
                    FrameSourceListenerImplementor.IsEmpty,
                    __v => RemoveListener (__v),
                    __h => __h.OnFrameOutputHandler -= value);
            }
        }

        /// <summary>
        /// Second event on the same listener object as FrameOutput. Its add and remove paths mirror
        /// FrameOutput's and touch the same weak reference.
        /// </summary>
        public event EventHandler<FrameSourceStateChangedEventArgs> StateChanged {
            add {
                EventHelper.AddEventHandler<IFrameSourceListener, FrameSourceListenerImplementor> (
                    ref weak_implementor_AddFrameSourceListener,
                    CreateFrameSourceListenerImplementor,
                    AddListener,
                    __h => __h.OnStateChangedHandler += value);
            }
            remove {
                // The emptiness test covers the whole shared implementor, so unsubscribing the
                // last StateChanged handler does not unregister while FrameOutput handlers remain.
                EventHelper.RemoveEventHandler<IFrameSourceListener, FrameSourceListenerImplementor> (
                    ref weak_implementor_AddFrameSourceListener,
                    FrameSourceListenerImplementor.IsEmpty,
                    __v => RemoveListener (__v),
                    __h => __h.OnStateChangedHandler -= value);
            }
        }

        /// <summary>
        /// Factory passed to EventHelper. It hands the implementor this camera as its sender.
        /// </summary>
        FrameSourceListenerImplementor CreateFrameSourceListenerImplementor ()
        {
            return new FrameSourceListenerImplementor (this);
        }

        /// <summary>
        /// Torch notifications use their own implementor and field, so adding or removing torch
        /// handlers never affects the frame listener registration.
        /// </summary>
        public event EventHandler<TorchEventArgs> TorchStateChanged {
            add {
                EventHelper.AddEventHandler<ITorchListener, TorchListenerImplementor> (
                    ref weak_implementor_AddTorchStateListener,
                    CreateTorchListenerImplementor,
                    AddTorchListener,
                    __h => __h.Handler += value);
            }
            remove {
                // The torch listener is unregistered from Java only once
                // TorchListenerImplementor.IsEmpty says the last handler is gone.
                EventHelper.RemoveEventHandler<ITorchListener, TorchListenerImplementor> (
                    ref weak_implementor_AddTorchStateListener,
                    TorchListenerImplementor.IsEmpty,
                    __v => RemoveTorchListener (__v),
                    __h => __h.Handler -= value);
            }
        }

        /// <summary>
        /// Factory passed to EventHelper for the torch event. It gives the implementor this camera.
        /// </summary>
        TorchListenerImplementor CreateTorchListenerImplementor ()
        {
            return new TorchListenerImplementor (this);
        }

        /// <summary>
        /// JNI class handle for the Java Camera class, resolved through _members. The new modifier
        /// hides the base class's member of the same name.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Gives the base Java.Lang.Object the member table, so the binding runtime resolves
        /// methods against this Java class.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get {
                return _members;
            }
        }

        /// <summary>
        /// Returns the Java class handle the base class uses when it dispatches calls.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Returns the managed type that matches the Java class, for the base class's dispatch
        /// checks.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType {
            get {
                return _members.ManagedPeerType;
            }
        }

        /// <summary>
        /// Used by the binding runtime to wrap an existing Java reference, such as the results of
        /// GetObject below. The transfer value decides whether the wrapper takes over the given
        /// reference or copies it.
        /// </summary>
        internal Camera (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        /// <summary>
        /// Calls getCurrentState on every read. TransferLocalRef lets the wrapper take over the JNI
        /// local reference the call returns, so it is released without extra cleanup here.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Core.Source.FrameSourceState CurrentState {
            [global::Android.Runtime.Register ("getCurrentState", "()Lcom/evsanix/datacapture/core/source/FrameSourceState;", "")]
            get {
                        return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Source.FrameSourceState>(_members.InstanceMethods.InvokeAbstractObjectMethod ("getCurrentState.()Lcom/evsanix/datacapture/core/source/FrameSourceState;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Static call with no receiver. The returned Java camera is wrapped as a managed Camera
        /// through GetObject.
        /// </summary>
        internal static unsafe global::Evsanix.DataCapture.Core.Source.Camera DefaultCameraInternal {
            [global::Android.Runtime.Register ("getDefaultCamera", "()Lcom/evsanix/datacapture/core/source/Camera;", "")]
            get {
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Source.Camera>(_members.StaticMethods.InvokeObjectMethod ("getDefaultCamera.()Lcom/evsanix/datacapture/core/source/Camera;", null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Reads the state last requested, as opposed to CurrentState, with one JNI call per read.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Core.Source.FrameSourceState DesiredState {
            [global::Android.Runtime.Register ("getDesiredState", "()Lcom/evsanix/datacapture/core/source/FrameSourceState;", "")]
            get {
                        return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Source.FrameSourceState>(_members.InstanceMethods.InvokeAbstractObjectMethod ("getDesiredState.()Lcom/evsanix/datacapture/core/source/FrameSourceState;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Uses nonvirtual invocation, which targets Camera's own Java implementation directly. The
        /// getter wraps the returned TorchState reference like the other object getters.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Core.Source.TorchState DesiredTorchState {
            [global::Android.Runtime.Register ("getDesiredTorchState", "()Lcom/evsanix/datacapture/core/source/TorchState;", "")]
            get {
                        return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Source.TorchState>(_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getDesiredTorchState.()Lcom/evsanix/datacapture/core/source/TorchState;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }

            // Setting null passes a null Java reference, because the wrapper's handle is replaced
            // by IntPtr.Zero.
            [global::Android.Runtime.Register ("setDesiredTorchState", "(Lcom/evsanix/datacapture/core/source/TorchState;)V", "")]
            set {
                const string __id = "setDesiredTorchState.(Lcom/evsanix/datacapture/core/source/TorchState;)V";
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
                    _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
                } finally {
                    // Keeps the managed wrapper, and so its Java handle, from being collected
                    // while the JNI call is still using that handle.
                    global::System.GC.KeepAlive (value);
                }
            }
        }

        /// <summary>
        /// Backing call for TorchAvailable. A Java boolean comes back directly, so no reference
        /// ownership is involved.
        /// </summary>
        internal unsafe bool IsTorchAvailableInternal {
            [global::Android.Runtime.Register ("isTorchAvailable", "()Z", "")]
            get {
                return _members.InstanceMethods.InvokeAbstractBooleanMethod ("isTorchAvailable.()Z", this, null);
            }
        }

        /// <summary>
        /// Each read returns a freshly wrapped CameraPosition from Java getPosition.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Core.Source.CameraPosition Position {
            [global::Android.Runtime.Register ("getPosition", "()Lcom/evsanix/datacapture/core/source/CameraPosition;", "")]
            get {
                        return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Source.CameraPosition>(_members.InstanceMethods.InvokeAbstractObjectMethod ("getPosition.()Lcom/evsanix/datacapture/core/source/CameraPosition;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Static factory for a second camera kind exposed by the Java class. Like the others, it
        /// wraps whatever reference the Java call returns.
        /// </summary>
        public static unsafe global::Evsanix.DataCapture.Core.Source.Camera SparkCaptureCamera {
            [global::Android.Runtime.Register ("getSparkCaptureCamera", "()Lcom/evsanix/datacapture/core/source/Camera;", "")]
            get {
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Source.Camera>(_members.StaticMethods.InvokeObjectMethod ("getSparkCaptureCamera.()Lcom/evsanix/datacapture/core/source/Camera;", null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <java-name>
        /// addListener
        /// </java-name>
        [global::Android.Runtime.Register ("addListener", "(Lcom/evsanix/datacapture/core/source/FrameSourceListener;)V", "")]
        internal unsafe void RegisterFrameSourceListener (global::Evsanix.DataCapture.Core.Source.IFrameSourceListener listener)
        {
            // Java-level registration behind AddListener. The "name.signature" id string must
            // match the Java method exactly, or method lookup fails at runtime.
            const string __id = "addListener.(Lcom/evsanix/datacapture/core/source/FrameSourceListener;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
                // Abstract invocation dispatches through the Java object's runtime class, where
                // the nonvirtual calls elsewhere bind to Camera's own implementation.
                _members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
            } finally {
                // The listener must stay reachable until Java has taken its own reference to it.
                // This call guarantees that only for the duration of the JNI call.
                global::System.GC.KeepAlive (listener);
            }
        }

        /// <java-name>
        /// addTorchListener
        /// </java-name>
        [global::Android.Runtime.Register ("addTorchListener", "(Lcom/evsanix/datacapture/core/source/TorchListener;)V", "")]
        internal unsafe void RegisterTorchStateChangedListener (global::Evsanix.DataCapture.Core.Source.ITorchListener listener)
        {
            // Java registration behind AddTorchListener, invoked nonvirtually on the Camera class.
            const string __id = "addTorchListener.(Lcom/evsanix/datacapture/core/source/TorchListener;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (listener);
            }
        }

        /// <java-name>
        /// applySettings
        /// </java-name>
        [global::Android.Runtime.Register ("applySettings", "(Lcom/evsanix/datacapture/core/source/CameraSettings;)V", "")]
        internal unsafe void ApplySettingsInternal (global::Evsanix.DataCapture.Core.Source.CameraSettings settings)
        {
            // Overload without a completion callback. It returns once the Java call returns and
            // gives no signal of when the settings take effect.
            const string __id = "applySettings.(Lcom/evsanix/datacapture/core/source/CameraSettings;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((settings == null) ? IntPtr.Zero : ((global::Java.Lang.Object) settings).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (settings);
            }
        }

        /// <java-name>
        /// applySettings
        /// </java-name>
        [global::Android.Runtime.Register ("applySettings", "(Lcom/evsanix/datacapture/core/source/CameraSettings;Ljava/lang/Runnable;)V", "")]
        internal unsafe void ApplySettingsInternal (global::Evsanix.DataCapture.Core.Source.CameraSettings settings, global::Java.Lang.IRunnable whenDone)
        {
            // Overload used by ApplySettingsAsync. The Runnable is handed to Java to run when the
            // settings have been applied.
            const string __id = "applySettings.(Lcom/evsanix/datacapture/core/source/CameraSettings;Ljava/lang/Runnable;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((settings == null) ? IntPtr.Zero : ((global::Java.Lang.Object) settings).Handle);
                // A null whenDone is sent as a null Java reference, not a no-op Runnable.
                __args [1] = new JniArgumentValue ((whenDone == null) ? IntPtr.Zero : ((global::Java.Lang.Object) whenDone).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (settings);
                global::System.GC.KeepAlive (whenDone);
            }
        }

        /// <java-name>
        /// fromJson
        /// </java-name>
        [global::Android.Runtime.Register ("fromJson", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/source/Camera;", "")]
        public static unsafe global::Evsanix.DataCapture.Core.Source.Camera FromJson (string jsonData)
        {
            // Creates a Java string holding a JNI local reference. The finally block deletes it
            // whether the call returns or throws, so repeated calls do not pile up local
            // references.
            IntPtr native_jsonData = JNIEnv.NewString (jsonData);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_jsonData);
                var __rm = _members.StaticMethods.InvokeObjectMethod ("fromJson.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/source/Camera;", __args);
                // GetObject takes ownership of the returned local reference. A null Java result
                // yields a null Camera.
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Source.Camera> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                // Only the string's local reference is freed here. The returned camera's reference
                // already belongs to its wrapper.
                JNIEnv.DeleteLocalRef (native_jsonData);
            }
        }

        /// <java-name>
        /// getCamera
        /// </java-name>
        [global::Android.Runtime.Register ("getCamera", "(Lcom/evsanix/datacapture/core/source/CameraPosition;)Lcom/evsanix/datacapture/core/source/Camera;", "")]
        public static unsafe global::Evsanix.DataCapture.Core.Source.Camera GetCamera (global::Evsanix.DataCapture.Core.Source.CameraPosition position)
        {
            // Asks Java for the camera at the given position, with no explicit settings, and wraps
            // the result.
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((position == null) ? IntPtr.Zero : ((global::Java.Lang.Object) position).Handle);
                var __rm = _members.StaticMethods.InvokeObjectMethod ("getCamera.(Lcom/evsanix/datacapture/core/source/CameraPosition;)Lcom/evsanix/datacapture/core/source/Camera;", __args);
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Source.Camera> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                // The position wrapper is kept alive until the static call finishes reading its
                // handle.
                global::System.GC.KeepAlive (position);
            }
        }

        /// <java-name>
        /// getCamera
        /// </java-name>
        [global::Android.Runtime.Register ("getCamera", "(Lcom/evsanix/datacapture/core/source/CameraPosition;Lcom/evsanix/datacapture/core/source/CameraSettings;)Lcom/evsanix/datacapture/core/source/Camera;", "")]
        public static unsafe global::Evsanix.DataCapture.Core.Source.Camera GetCamera (global::Evsanix.DataCapture.Core.Source.CameraPosition position, global::Evsanix.DataCapture.Core.Source.CameraSettings settings)
        {
            // Same lookup as the single-argument GetCamera, but also passes settings. Either
            // argument may be null and is then sent as a null Java reference.
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((position == null) ? IntPtr.Zero : ((global::Java.Lang.Object) position).Handle);
                __args [1] = new JniArgumentValue ((settings == null) ? IntPtr.Zero : ((global::Java.Lang.Object) settings).Handle);
                var __rm = _members.StaticMethods.InvokeObjectMethod ("getCamera.(Lcom/evsanix/datacapture/core/source/CameraPosition;Lcom/evsanix/datacapture/core/source/CameraSettings;)Lcom/evsanix/datacapture/core/source/Camera;", __args);
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Source.Camera> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                global::System.GC.KeepAlive (position);
                global::System.GC.KeepAlive (settings);
            }
        }

        /// <java-name>
        /// getDefaultCamera
        /// </java-name>
        [global::Android.Runtime.Register ("getDefaultCamera", "(Lcom/evsanix/datacapture/core/source/CameraSettings;)Lcom/evsanix/datacapture/core/source/Camera;", "")]
        public static unsafe global::Evsanix.DataCapture.Core.Source.Camera GetDefaultCamera (global::Evsanix.DataCapture.Core.Source.CameraSettings settings)
        {
            // Settings-taking form of GetDefaultCamera. The parameterless overload goes through
            // DefaultCameraInternal instead.
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((settings == null) ? IntPtr.Zero : ((global::Java.Lang.Object) settings).Handle);
                var __rm = _members.StaticMethods.InvokeObjectMethod ("getDefaultCamera.(Lcom/evsanix/datacapture/core/source/CameraSettings;)Lcom/evsanix/datacapture/core/source/Camera;", __args);
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Source.Camera> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                global::System.GC.KeepAlive (settings);
            }
        }

        /// <java-name>
        /// removeListener
        /// </java-name>
        [global::Android.Runtime.Register ("removeListener", "(Lcom/evsanix/datacapture/core/source/FrameSourceListener;)V", "")]
        internal unsafe void UnregisterFrameSourceListener (global::Evsanix.DataCapture.Core.Source.IFrameSourceListener listener)
        {
            // Java removal behind RemoveListener. Dispose and the event remove paths reach it with
            // the shared implementor.
            const string __id = "removeListener.(Lcom/evsanix/datacapture/core/source/FrameSourceListener;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
                _members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (listener);
            }
        }

        /// <java-name>
        /// removeTorchListener
        /// </java-name>
        [global::Android.Runtime.Register ("removeTorchListener", "(Lcom/evsanix/datacapture/core/source/TorchListener;)V", "")]
        internal unsafe void UnregisterTorchStateChangedListener (global::Evsanix.DataCapture.Core.Source.ITorchListener listener)
        {
            // Java removal behind RemoveTorchListener, used when the last torch handler goes away
            // or on Dispose.
            const string __id = "removeTorchListener.(Lcom/evsanix/datacapture/core/source/TorchListener;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (listener);
            }
        }

        /// <java-name>
        /// switchToDesiredState
        /// </java-name>
        [global::Android.Runtime.Register ("switchToDesiredState", "(Lcom/evsanix/datacapture/core/source/FrameSourceState;)V", "")]
        internal unsafe void SwitchToDesiredStateInternal (global::Evsanix.DataCapture.Core.Source.FrameSourceState state)
        {
            // Fire-and-forget form: Java is told the target state, but no callback reports the
            // outcome.
            const string __id = "switchToDesiredState.(Lcom/evsanix/datacapture/core/source/FrameSourceState;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((state == null) ? IntPtr.Zero : ((global::Java.Lang.Object) state).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (state);
            }
        }

        /// <java-name>
        /// switchToDesiredState
        /// </java-name>
        [global::Android.Runtime.Register ("switchToDesiredState", "(Lcom/evsanix/datacapture/core/source/FrameSourceState;Lcom/evsanix/datacapture/core/common/async/Callback;)V", "")]
        public unsafe void SwitchToDesiredState (global::Evsanix.DataCapture.Core.Source.FrameSourceState state, global::Evsanix.DataCapture.Core.Common.Async.ICallback callback)
        {
            // Public callback form. SwitchToDesiredStateAsync wraps it in a Task<bool>.
            const string __id = "switchToDesiredState.(Lcom/evsanix/datacapture/core/source/FrameSourceState;Lcom/evsanix/datacapture/core/common/async/Callback;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((state == null) ? IntPtr.Zero : ((global::Java.Lang.Object) state).Handle);
                __args [1] = new JniArgumentValue ((callback == null) ? IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
                // Both arguments are kept alive through this invocation. After it returns, only
                // the Java side's reference keeps the callback alive until Java calls it back.
                _members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (state);
                global::System.GC.KeepAlive (callback);
            }
        }

        /// <java-name>
        /// updateFromJson
        /// </java-name>
        [global::Android.Runtime.Register ("updateFromJson", "(Ljava/lang/String;)V", "")]
        public unsafe void UpdateFromJson (string jsonData)
        {
            // Same string lifetime handling as FromJson. The difference is that this updates this
            // existing camera instead of returning a new one.
            IntPtr native_jsonData = JNIEnv.NewString (jsonData);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_jsonData);
                // Nonvirtual call on this instance. Nothing is returned, so any result of the
                // update can only be seen through later property reads.
                _members.InstanceMethods.InvokeNonvirtualVoidMethod ("updateFromJson.(Ljava/lang/String;)V", this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_jsonData);
            }
        }

        /// <summary>
        /// Single member table for the class. It binds the Java class name to this type, and every
        /// property and method above looks up its Java method by a "name.signature" string through
        /// it, so renaming the Java class or a method signature must be mirrored in these strings.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/source/Camera", typeof (Camera));
    }
}
