/*
 * Wraps a Java feedback object so managed code can build one from an optional vibration and an
 * optional sound, read those parts back, fetch a default instance, parse one from JSON, and
 * trigger or release it. Every member forwards to the Java class through the shared static
 * _members table, which resolves each method by the name-and-JNI-signature string spelled out at
 * the call. Constructors create the Java instance and bind its handle to this wrapper, while
 * getters and static factories turn each returned local reference into a managed wrapper. Apart
 * from the Java handle, no state is kept on the managed side.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.Common.Feedback
{
    [Register("com/evsanix/datacapture/core/common/feedback/Feedback", DoNotGenerateAcw = true)]
    public sealed class Feedback : Java.Lang.Object
    {
        /// <summary>
        /// Per-type JNI lookup table shared by all instances; the class path must match the Java
        /// class exactly, since every constructor and method lookup below is resolved against it.
        /// </summary>
        private static readonly JniPeerMembers _members = new XAPeerMembers("com/evsanix/datacapture/core/common/feedback/Feedback", typeof(Feedback));

        /// <summary>
        /// Not cached: each read calls the static Java factory again through
        /// DefaultFeedbackInternal and wraps whatever reference it returns.
        /// </summary>
        public static Feedback DefaultFeedback
        {
            get
            {
                return DefaultFeedbackInternal();
            }
        }

        /// <summary>
        /// Raw JNI class handle, the same value ThresholdClass returns.
        /// </summary>
        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Used when wrapping an existing Java object, for example by GetObject; transfer says
        /// whether this wrapper takes over the passed reference.
        /// </summary>
        internal Feedback(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "()V", "")]
        public unsafe Feedback()
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // The base call starts from IntPtr.Zero, so the handle is non-zero only if the peer is
            // already bound to a Java object; the guard keeps a second Java instance from being
            // created.
            if (Handle != IntPtr.Zero)
                return;

            const string __id = "()V";
            // Two-step creation: StartCreateInstance builds the Java object through the ()V
            // constructor, SetHandle takes ownership of the returned local reference, and
            // FinishCreateInstance completes the binding, so the wrapper must have its handle
            // before the finishing step.
            var __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), null);
            SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance(__id, this, null);
        }

        [Register(".ctor", "(Lcom/evsanix/datacapture/core/common/feedback/Sound;)V", "")]
        public unsafe Feedback(Sound sound)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            const string __id = "(Lcom/evsanix/datacapture/core/common/feedback/Sound;)V";
            try
            {
                // One stack-allocated argument slot; a null sound is passed as IntPtr.Zero, which
                // the Java constructor receives as null.
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((sound == null) ? IntPtr.Zero : sound.Handle);
                var __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), __args);
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance(__id, this, __args);
            }
            finally
            {
                // Keeps the sound wrapper reachable until the Java call returns, because only its
                // raw handle was copied into the argument slot.
                GC.KeepAlive(sound);
            }
        }

        [Register(".ctor", "(Lcom/evsanix/datacapture/core/common/feedback/Vibration;)V", "")]
        public unsafe Feedback(Vibration vibration)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            const string __id = "(Lcom/evsanix/datacapture/core/common/feedback/Vibration;)V";
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((vibration == null) ? IntPtr.Zero : vibration.Handle);
                var __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), __args);
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance(__id, this, __args);
            }
            finally
            {
                GC.KeepAlive(vibration);
            }
        }

        [Register(".ctor", "(Lcom/evsanix/datacapture/core/common/feedback/Vibration;Lcom/evsanix/datacapture/core/common/feedback/Sound;)V", "")]
        public unsafe Feedback(Vibration vibration, Sound sound)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            const string __id = "(Lcom/evsanix/datacapture/core/common/feedback/Vibration;Lcom/evsanix/datacapture/core/common/feedback/Sound;)V";
            try
            {
                // Slot order must follow the Java signature, vibration first and sound second.
                var __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue((vibration == null) ? IntPtr.Zero : vibration.Handle);
                __args[1] = new JniArgumentValue((sound == null) ? IntPtr.Zero : sound.Handle);
                var __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), __args);
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance(__id, this, __args);
            }
            finally
            {
                GC.KeepAlive(vibration);
                GC.KeepAlive(sound);
            }
        }

        public unsafe Sound Sound
        {
            [Register("getSound", "()Lcom/evsanix/datacapture/core/common/feedback/Sound;", "")]
            get
            {
                // Nonvirtual call to the Java getter; GetObject takes over the returned local
                // reference and gives back a managed Sound, or null when Java returns null.
                var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getSound.()Lcom/evsanix/datacapture/core/common/feedback/Sound;", this, null);
                return GetObject<Sound>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe Vibration Vibration
        {
            [Register("getVibration", "()Lcom/evsanix/datacapture/core/common/feedback/Vibration;", "")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getVibration.()Lcom/evsanix/datacapture/core/common/feedback/Vibration;", this, null);
                return GetObject<Vibration>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register("defaultFeedback", "()Lcom/evsanix/datacapture/core/common/feedback/Feedback;", "")]
        internal static unsafe Feedback DefaultFeedbackInternal()
        {
            var __rm = _members.StaticMethods.InvokeObjectMethod("defaultFeedback.()Lcom/evsanix/datacapture/core/common/feedback/Feedback;", null);
            return GetObject<Feedback>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        [Register("emit", "()V", "")]
        public unsafe void Emit()
        {
            // Runs the Java emit method on this instance; nothing on the managed side changes.
            _members.InstanceMethods.InvokeNonvirtualVoidMethod("emit.()V", this, null);
        }

        [Register("fromJson", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/common/feedback/Feedback;", "")]
        public static unsafe Feedback FromJson(string jsonData)
        {
            // The managed string is copied into a new Java string local reference, which the
            // finally block deletes whether the call returns or throws.
            IntPtr native_jsonData = JNIEnv.NewString(jsonData);
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_jsonData);
                var __rm = _members.StaticMethods.InvokeObjectMethod("fromJson.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/common/feedback/Feedback;", __args);
                return GetObject<Feedback>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_jsonData);
            }
        }

        [Register("release", "()V", "")]
        public unsafe void Release()
        {
            // Only forwards to the Java release; this wrapper's Handle is not cleared or disposed
            // here, so later calls still target the same Java object.
            _members.InstanceMethods.InvokeNonvirtualVoidMethod("release.()V", this, null);
        }
    }
}
