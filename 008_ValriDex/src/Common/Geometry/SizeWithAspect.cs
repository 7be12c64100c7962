/*
 * Wraps a Java value that pairs a size, held as a FloatWithUnit, with a float aspect ratio. The
 * public constructor creates the Java object from both values, and the two getters read them back
 * from Java on each access, so nothing is cached on the managed side.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.Common.Geometry
{
    [Register("com/evsanix/datacapture/core/common/geometry/SizeWithAspect", DoNotGenerateAcw = true)]
    public sealed class SizeWithAspect : Java.Lang.Object
    {
        private static readonly JniPeerMembers _members = new XAPeerMembers("com/evsanix/datacapture/core/common/geometry/SizeWithAspect", typeof(SizeWithAspect));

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

        internal SizeWithAspect(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;F)V", "")]
        public unsafe SizeWithAspect(FloatWithUnit size, float aspect)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Skips Java construction when this peer already holds a handle.
            if (Handle != IntPtr.Zero)
                return;

            const string __id = "(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;F)V";
            try
            {
                var __args = stackalloc JniArgumentValue[2];
                // The size goes as a reference, IntPtr.Zero for null, while the aspect goes by
                // value as a JNI float, matching the F in the signature.
                __args[0] = new JniArgumentValue((size == null) ? IntPtr.Zero : size.Handle);
                __args[1] = new JniArgumentValue(aspect);
                var __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), __args);
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance(__id, this, __args);
            }
            finally
            {
                // Only size needs KeepAlive; aspect is a plain float with no Java reference to
                // protect.
                GC.KeepAlive(size);
            }
        }

        public unsafe float Aspect
        {
            [Register("getAspect", "()F", "")]
            get
            {
                // Virtual dispatch into the Java getter; the float comes back directly, with no
                // reference to release.
                return _members.InstanceMethods.InvokeAbstractSingleMethod("getAspect.()F", this, null);
            }
        }

        public unsafe FloatWithUnit Size
        {
            [Register("getSize", "()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;", "")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod("getSize.()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;", this, null);
                // GetObject takes over the local reference and yields a FloatWithUnit wrapper, or
                // null when Java returns null.
                return GetObject<FloatWithUnit>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }
    }
}
