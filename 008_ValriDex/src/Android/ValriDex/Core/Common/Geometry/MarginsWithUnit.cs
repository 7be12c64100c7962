/*
 * Wraps a Java object holding four margins, each a FloatWithUnit. The constructor sends the four
 * sides to Java in left, top, right, bottom order and binds the new Java object to this wrapper,
 * and the four read-only properties each call a Java getter and wrap the returned FloatWithUnit.
 * No value is stored in C#; every read is a JNI call through the shared _members table.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.Common.Geometry {
    [global::Android.Runtime.RegisterAttribute("com/evsanix/datacapture/core/common/geometry/MarginsWithUnit", DoNotGenerateAcw=true)]
    public sealed class MarginsWithUnit : global::Java.Lang.Object {
        /// <summary>
        /// JNI table for this class; the long constructor signature and the getter names are looked
        /// up through it.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/evsanix/datacapture/core/common/geometry/MarginsWithUnit", typeof (MarginsWithUnit));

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
        /// Wraps an existing Java MarginsWithUnit reference, as GetObject does when Java hands one
        /// back.
        /// </summary>
        internal MarginsWithUnit (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// All four parameters have the same type, so the compiler cannot catch swapped sides; the
        /// order must stay left, top, right, bottom to match the Java signature, or margins will
        /// silently land on the wrong edges.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute (".ctor", "(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;)V", "")]
        public unsafe MarginsWithUnit (global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit left, global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit top, global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit right, global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit bottom) : base (
            IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // When a Java instance already backs this wrapper the constructor does nothing
            // further.
            if (Handle != IntPtr.Zero)
                return;

            try {
                // The buffer lives on the stack, so it is valid only during this constructor call.
                JniArgumentValue* __args = stackalloc JniArgumentValue [4];
                // Each side is passed by its Java handle, and a null side becomes a null Java
                // reference instead of throwing here.
                __args [0] = new JniArgumentValue ((left == null) ? IntPtr.Zero : ((global::Java.Lang.Object) left).Handle);
                __args [1] = new JniArgumentValue ((top == null) ? IntPtr.Zero : ((global::Java.Lang.Object) top).Handle);
                __args [2] = new JniArgumentValue ((right == null) ? IntPtr.Zero : ((global::Java.Lang.Object) right).Handle);
                __args [3] = new JniArgumentValue ((bottom == null) ? IntPtr.Zero : ((global::Java.Lang.Object) bottom).Handle);
                // Allocates the Java object first; its reference is bound to this wrapper before
                // the Java constructor runs.
                var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;)V", ((object) this).GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                // Runs the Java constructor with the four handles on the object just bound to this
                // wrapper.
                _members.InstanceMethods.FinishCreateInstance ("(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;)V", this, __args);
            } finally {
                // The buffer holds only raw handles, so the four managed wrappers are kept
                // reachable until the Java constructor has finished; without this a side could be
                // collected and its reference released mid-call.
                GC.KeepAlive (left);
                GC.KeepAlive (top);
                GC.KeepAlive (right);
                GC.KeepAlive (bottom);
            }
        }

        /// <summary>
        /// Each read calls getBottom in Java and wraps the returned reference, so it reflects the
        /// Java object's current state and not a copy taken at construction.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit Bottom {
            [global::Android.Runtime.RegisterAttribute ("getBottom", "()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;", "")]
            get {
                const string __id = "getBottom.()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;";
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
                // A zero handle from Java yields no wrapper, so callers should be ready for null
                // if the Java side holds no value.
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Same pattern as Bottom, reading the left side through getLeft.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit Left {
            [global::Android.Runtime.RegisterAttribute ("getLeft", "()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;", "")]
            get {
                const string __id = "getLeft.()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;";
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Same pattern as Bottom, reading the right side through getRight.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit Right {
            [global::Android.Runtime.RegisterAttribute ("getRight", "()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;", "")]
            get {
                const string __id = "getRight.()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;";
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Same pattern as Bottom, reading the top side through getTop.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit Top {
            [global::Android.Runtime.RegisterAttribute ("getTop", "()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;", "")]
            get {
                const string __id = "getTop.()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;";
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }
    }
}
