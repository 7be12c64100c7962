/*
 * Wraps a Java point whose two coordinates are FloatWithUnit values. The constructor sends x and y
 * to Java and binds the new Java object to this wrapper; the X and Y properties forward to
 * internal GetX and GetY, which call the Java getters and wrap the results on every read. Nothing
 * is stored on the C# side, so each coordinate read is a JNI call.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.Common.Geometry {
    [global::Android.Runtime.RegisterAttribute("com/evsanix/datacapture/core/common/geometry/PointWithUnit", DoNotGenerateAcw=true)]
    public sealed class PointWithUnit : global::Java.Lang.Object {
        /// <summary>
        /// Each read goes through GetX to Java, so two reads may return different wrapper objects
        /// for the same coordinate.
        /// </summary>
        public global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit X {
            get {
                return GetX ();
            }
        }
        /// <summary>
        /// Forwards to GetY, with the same per-read JNI call as X.
        /// </summary>
        public global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit Y {
            get {
                return GetY ();
            }
        }
        /// <summary>
        /// JNI table for this class, through which the constructor and both getters find their Java
        /// members.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/evsanix/datacapture/core/common/geometry/PointWithUnit", typeof (PointWithUnit));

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
        /// Wraps an existing Java PointWithUnit reference, for example one returned from another
        /// Java call.
        /// </summary>
        internal PointWithUnit (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// Builds a new Java point from two coordinates; x and y share a type, so their order must
        /// match the Java signature or the coordinates are silently swapped.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute (".ctor", "(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;)V", "")]
        public unsafe PointWithUnit (global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit x, global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit y) : base (
            IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle means a Java instance is already bound, so no second object is
            // created.
            if (Handle != IntPtr.Zero)
                return;

            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                // Null coordinates go to Java as null references; nothing here rejects them.
                __args [0] = new JniArgumentValue ((x == null) ? IntPtr.Zero : ((global::Java.Lang.Object) x).Handle);
                __args [1] = new JniArgumentValue ((y == null) ? IntPtr.Zero : ((global::Java.Lang.Object) y).Handle);
                // The Java object is allocated, bound to this wrapper by SetHandle, and only then
                // constructed, so the constructor runs on the object this wrapper owns.
                var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;)V", ((object) this).GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;)V", this, __args);
            } finally {
                // Keeps both coordinate wrappers reachable until Java has used their handles; only
                // raw handles were in the buffer.
                GC.KeepAlive (x);
                GC.KeepAlive (y);
            }
        }

        /// <summary>
        /// Calls Java's getX and wraps the returned reference, handing the wrapper ownership of the
        /// local reference.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute ("getX", "()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;", "")]
        internal unsafe global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit GetX ()
        {
            const string __id = "getX.()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;";
            // Dispatches to the Java method on this object through the JNI table; the result is
            // the raw reference.
            var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
            return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>
        /// Calls Java's getY; same ownership handling as GetX.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute ("getY", "()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;", "")]
        internal unsafe global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit GetY ()
        {
            const string __id = "getY.()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;";
            var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
            return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }
    }
}
