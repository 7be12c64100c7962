/*
 * Wraps a Java quadrilateral defined by four Point corners. The constructor takes the corners in
 * top-left, top-right, bottom-right, bottom-left order, which matches the Java constructor
 * signature, and binds the new Java object to this wrapper. The four corner properties each call a
 * Java getter and wrap the returned Point on every read, so no corner is held in C#.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.Common.Geometry {
    [global::Android.Runtime.RegisterAttribute("com/evsanix/datacapture/core/common/geometry/Quadrilateral", DoNotGenerateAcw=true)]
    public sealed class Quadrilateral : global::Java.Lang.Object {
        /// <summary>
        /// JNI table for this class; the constructor signature and the four getter names are
        /// resolved through it.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/evsanix/datacapture/core/common/geometry/Quadrilateral", typeof (Quadrilateral));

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
        /// Wraps an existing Java Quadrilateral, which is how one returned from Java becomes this
        /// type.
        /// </summary>
        internal Quadrilateral (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// The corners go around the shape in clockwise order starting at top-left, not row by row;
        /// all four share a type, so passing them row by row would silently swap bottom-right and
        /// bottom-left.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute (".ctor", "(Lcom/evsanix/datacapture/core/common/geometry/Point;Lcom/evsanix/datacapture/core/common/geometry/Point;Lcom/evsanix/datacapture/core/common/geometry/Point;Lcom/evsanix/datacapture/core/common/geometry/Point;)V", "")]
        public unsafe Quadrilateral (global::Evsanix.DataCapture.Core.Common.Geometry.Point topLeft, global::Evsanix.DataCapture.Core.Common.Geometry.Point topRight, global::Evsanix.DataCapture.Core.Common.Geometry.Point bottomRight, global::Evsanix.DataCapture.Core.Common.Geometry.Point bottomLeft) : base (
            IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // When a Java instance is already bound to this wrapper the constructor returns
            // without creating another.
            if (Handle != IntPtr.Zero)
                return;

            try {
                // Stack buffer holding the four corner handles, valid only for this call.
                JniArgumentValue* __args = stackalloc JniArgumentValue [4];
                // A null corner is sent as a null Java reference rather than checked here.
                __args [0] = new JniArgumentValue ((topLeft == null) ? IntPtr.Zero : ((global::Java.Lang.Object) topLeft).Handle);
                __args [1] = new JniArgumentValue ((topRight == null) ? IntPtr.Zero : ((global::Java.Lang.Object) topRight).Handle);
                __args [2] = new JniArgumentValue ((bottomRight == null) ? IntPtr.Zero : ((global::Java.Lang.Object) bottomRight).Handle);
                __args [3] = new JniArgumentValue ((bottomLeft == null) ? IntPtr.Zero : ((global::Java.Lang.Object) bottomLeft).Handle);
                // Allocation, binding with SetHandle and the Java constructor call must stay in
                // this order so the constructor runs on the object this wrapper owns.
                var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/evsanix/datacapture/core/common/geometry/Point;Lcom/evsanix/datacapture/core/common/geometry/Point;Lcom/evsanix/datacapture/core/common/geometry/Point;Lcom/evsanix/datacapture/core/common/geometry/Point;)V", ((object) this).GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Lcom/evsanix/datacapture/core/common/geometry/Point;Lcom/evsanix/datacapture/core/common/geometry/Point;Lcom/evsanix/datacapture/core/common/geometry/Point;Lcom/evsanix/datacapture/core/common/geometry/Point;)V", this, __args);
            } finally {
                // Keeps the four corner wrappers reachable until the Java constructor has
                // returned, since only their raw handles were passed; otherwise a corner could be
                // collected mid-call.
                GC.KeepAlive (topLeft);
                GC.KeepAlive (topRight);
                GC.KeepAlive (bottomRight);
                GC.KeepAlive (bottomLeft);
            }
        }

        /// <summary>
        /// Each read calls getBottomLeft in Java and wraps the result, so it always reflects the
        /// Java object rather than the Point passed in.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Core.Common.Geometry.Point BottomLeft {
            [global::Android.Runtime.RegisterAttribute ("getBottomLeft", "()Lcom/evsanix/datacapture/core/common/geometry/Point;", "")]
            get {
                const string __id = "getBottomLeft.()Lcom/evsanix/datacapture/core/common/geometry/Point;";
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
                // TransferLocalRef gives the returned local reference to the wrapper; a zero
                // handle yields null.
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Same pattern as BottomLeft, reading getBottomRight.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Core.Common.Geometry.Point BottomRight {
            [global::Android.Runtime.RegisterAttribute ("getBottomRight", "()Lcom/evsanix/datacapture/core/common/geometry/Point;", "")]
            get {
                const string __id = "getBottomRight.()Lcom/evsanix/datacapture/core/common/geometry/Point;";
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Same pattern as BottomLeft, reading getTopLeft.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Core.Common.Geometry.Point TopLeft {
            [global::Android.Runtime.RegisterAttribute ("getTopLeft", "()Lcom/evsanix/datacapture/core/common/geometry/Point;", "")]
            get {
                const string __id = "getTopLeft.()Lcom/evsanix/datacapture/core/common/geometry/Point;";
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Same pattern as BottomLeft, reading getTopRight.
        /// </summary>
        public unsafe global::Evsanix.DataCapture.Core.Common.Geometry.Point TopRight {
            [global::Android.Runtime.RegisterAttribute ("getTopRight", "()Lcom/evsanix/datacapture/core/common/geometry/Point;", "")]
            get {
                const string __id = "getTopRight.()Lcom/evsanix/datacapture/core/common/geometry/Point;";
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }
    }
}
