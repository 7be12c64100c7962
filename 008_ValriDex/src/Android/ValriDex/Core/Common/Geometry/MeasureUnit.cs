/*
 * Makes the Java enum of measurement units usable from C#: three static properties read the Java
 * constants DIP, FRACTION and PIXEL, and FloatWithUnit passes these values to Java when it is
 * built. Each property read goes to Java and wraps the returned constant, so nothing is cached
 * here. The lookup helpers ValueOf and Values are internal, so outside code reaches units only
 * through the three properties; the one constructor is internal too.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.Common.Geometry {
    [global::Android.Runtime.RegisterAttribute("com/evsanix/datacapture/core/common/geometry/MeasureUnit", DoNotGenerateAcw=true)]
    public sealed class MeasureUnit : global::Java.Lang.Enum {
        /// <summary>
        /// Reads Java's DIP field; the registered name must match the field name used in the lookup
        /// string.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute("DIP")]
        public static global::Evsanix.DataCapture.Core.Common.Geometry.MeasureUnit Dip {
            get {
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.MeasureUnit> (_members.StaticFields.GetObjectValue ("DIP.Lcom/evsanix/datacapture/core/common/geometry/MeasureUnit;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Reads Java's FRACTION field; same lookup and ownership handling as Dip.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute("FRACTION")]
        public static global::Evsanix.DataCapture.Core.Common.Geometry.MeasureUnit Fraction {
            get {
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.MeasureUnit> (_members.StaticFields.GetObjectValue ("FRACTION.Lcom/evsanix/datacapture/core/common/geometry/MeasureUnit;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Reads Java's PIXEL field; same lookup and ownership handling as Dip.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute("PIXEL")]
        public static global::Evsanix.DataCapture.Core.Common.Geometry.MeasureUnit Pixel {
            get {
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.MeasureUnit> (_members.StaticFields.GetObjectValue ("PIXEL.Lcom/evsanix/datacapture/core/common/geometry/MeasureUnit;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// JNI table for the Java MeasureUnit class, shared by the static fields and the two static
        /// methods below.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/evsanix/datacapture/core/common/geometry/MeasureUnit", typeof (MeasureUnit));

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
        /// Wraps an existing Java constant reference; used when Java returns a MeasureUnit, for
        /// example from FloatWithUnit.Unit.
        /// </summary>
        internal MeasureUnit (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// Resolves a unit by its Java name, for example "PIXEL" yields the same constant as Pixel;
        /// an unmatched name makes Java's valueOf throw.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute ("valueOf", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/common/geometry/MeasureUnit;", "")]
        internal static unsafe global::Evsanix.DataCapture.Core.Common.Geometry.MeasureUnit ValueOf (string name)
        {
            const string __id = "valueOf.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/common/geometry/MeasureUnit;";
            // The name is copied into a new Java string whose local reference this method owns.
            IntPtr native_name = JNIEnv.NewString (name);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_name);
                var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.MeasureUnit> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                // Releases the Java string on every path, including when valueOf throws for an
                // unknown name.
                JNIEnv.DeleteLocalRef (native_name);
            }
        }

        /// <summary>
        /// Returns a new managed array of every Java constant, in Java's order, on each call; it is
        /// internal, unlike Anchor.GetValues.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute ("values", "()[Lcom/evsanix/datacapture/core/common/geometry/MeasureUnit;", "")]
        internal static unsafe global::Evsanix.DataCapture.Core.Common.Geometry.MeasureUnit[] Values ()
        {
            const string __id = "values.()[Lcom/evsanix/datacapture/core/common/geometry/MeasureUnit;";
            var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
            // GetArray wraps each element as a MeasureUnit and releases the Java array's local
            // reference.
            return (global::Evsanix.DataCapture.Core.Common.Geometry.MeasureUnit[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Evsanix.DataCapture.Core.Common.Geometry.MeasureUnit));
        }
    }
}
