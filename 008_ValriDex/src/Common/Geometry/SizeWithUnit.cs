/*
 * Wraps a Java size made of two FloatWithUnit values, a width and a height. The constructor passes
 * both as JNI references in width-then-height order. The Height and Width getters call the Java
 * getters on each read and wrap each returned reference, so no values are held on the managed
 * side.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.Common.Geometry
{
    [Register("com/evsanix/datacapture/core/common/geometry/SizeWithUnit", DoNotGenerateAcw = true)]
    public sealed class SizeWithUnit : Java.Lang.Object
    {
        private static readonly JniPeerMembers _members = new XAPeerMembers("com/evsanix/datacapture/core/common/geometry/SizeWithUnit", typeof(SizeWithUnit));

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
        /// Binds an existing Java reference, as GetObject does when a getter returns a
        /// SizeWithUnit.
        /// </summary>
        internal SizeWithUnit(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;)V", "")]
        public unsafe SizeWithUnit(FloatWithUnit width, FloatWithUnit height)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Skips creating a Java object when this peer is already bound to one.
            if (Handle != IntPtr.Zero)
                return;

            const string __id = "(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;)V";
            try
            {
                var __args = stackalloc JniArgumentValue[2];
                // Slot 0 is width and slot 1 is height, in the order of the Java signature;
                // swapping them would silently swap the dimensions. A null argument becomes
                // IntPtr.Zero.
                __args[0] = new JniArgumentValue((width == null) ? IntPtr.Zero : width.Handle);
                __args[1] = new JniArgumentValue((height == null) ? IntPtr.Zero : height.Handle);
                var __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), __args);
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance(__id, this, __args);
            }
            finally
            {
                // Both wrappers stay alive until after FinishCreateInstance, since only their raw
                // handles were copied into the slots.
                GC.KeepAlive(width);
                GC.KeepAlive(height);
            }
        }

        public unsafe FloatWithUnit Height
        {
            [Register("getHeight", "()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;", "")]
            get
            {
                // Each read is a fresh JNI call whose local reference GetObject takes over; a null
                // from Java comes back as null.
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod("getHeight.()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;", this, null);
                return GetObject<FloatWithUnit>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe FloatWithUnit Width
        {
            [Register("getWidth", "()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;", "")]
            get
            {
                // Same pattern as Height, calling the Java getWidth.
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod("getWidth.()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;", this, null);
                return GetObject<FloatWithUnit>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }
    }
}
