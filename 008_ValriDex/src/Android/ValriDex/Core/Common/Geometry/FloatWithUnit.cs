/*
 * Wraps a Java object that pairs a float with a MeasureUnit. The public constructor creates the
 * Java object in two JNI steps and binds it to this wrapper, and the two read-only properties call
 * the Java getters each time they are read, so the values live only on the Java side. Instances
 * also arrive wrapped from Java, for example from PointWithUnit and MarginsWithUnit getters,
 * through the internal constructor.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.Common.Geometry {
    [global::Android.Runtime.RegisterAttribute("com/evsanix/datacapture/core/common/geometry/FloatWithUnit", DoNotGenerateAcw=true)]
    public sealed class FloatWithUnit : global::Java.Lang.Object {
        /// <summary>
        /// Shared JNI table for this class: the constructor signature and the getter names below
        /// are resolved through it.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/evsanix/datacapture/core/common/geometry/FloatWithUnit", typeof (FloatWithUnit));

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
        /// Wraps a Java FloatWithUnit that already exists, which is how getters elsewhere turn a
        /// returned reference into this type.
        /// </summary>
        internal FloatWithUnit (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// Builds a new Java FloatWithUnit, for example new FloatWithUnit(0.5f,
        /// MeasureUnit.Fraction) sends the float 0.5 and the Fraction constant's handle to the Java
        /// constructor.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute (".ctor", "(FLcom/evsanix/datacapture/core/common/geometry/MeasureUnit;)V", "")]
        public unsafe FloatWithUnit (float value, global::Evsanix.DataCapture.Core.Common.Geometry.MeasureUnit unit) : base (
            IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle means a Java instance already backs this object, so creating a
            // second one is skipped.
            if (Handle != IntPtr.Zero)
                return;

            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (value);
                // A null unit is passed to Java as a null reference rather than rejected here;
                // what Java does with it is decided on the Java side.
                __args [1] = new JniArgumentValue ((unit == null) ? IntPtr.Zero : ((global::Java.Lang.Object) unit).Handle);
                // StartCreateInstance allocates the Java object, SetHandle binds its reference to
                // this wrapper, and only then FinishCreateInstance runs the Java constructor with
                // the arguments; the constructor must run on the object already tied to this peer.
                var __r = _members.InstanceMethods.StartCreateInstance ("(FLcom/evsanix/datacapture/core/common/geometry/MeasureUnit;)V", ((object) this).GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(FLcom/evsanix/datacapture/core/common/geometry/MeasureUnit;)V", this, __args);
            } finally {
                // Only the raw handle of unit sits in the argument buffer, so the managed wrapper
                // is kept alive until the Java constructor returns; otherwise it could be
                // collected and its reference released mid-call.
                GC.KeepAlive (unit);
            }
        }

        /// <summary>
        /// Each read calls Java's getUnit and wraps the result, so a unit changed on the Java side
        /// is seen at once.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Core.Common.Geometry.MeasureUnit Unit {
            [global::Android.Runtime.RegisterAttribute ("getUnit", "()Lcom/evsanix/datacapture/core/common/geometry/MeasureUnit;", "")]
            get {
                const string __id = "getUnit.()Lcom/evsanix/datacapture/core/common/geometry/MeasureUnit;";
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.MeasureUnit> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe float Value {
            [global::Android.Runtime.RegisterAttribute ("getValue", "()F", "")]
            get {
                const string __id = "getValue.()F";
                // The JNI float comes back as a C# float with no conversion.
                var __rm = _members.InstanceMethods.InvokeAbstractSingleMethod (__id, this, null);
                return __rm;
            }
        }
    }
}
