/*
 * Wraps a Java size object with five getters. Four of them return a sizing form (width and height,
 * or width, height or shorter dimension each paired with an aspect), and SizingMode returns an
 * enum whose four constants share their names with those forms. A JSON export comes with it.
 * Instances can be created only inside this assembly from a NativeSizeWithUnitAndAspect, or by
 * wrapping a reference returned from Java. Each getter calls Java on every read and wraps the
 * result without caching.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;
using Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry;

namespace Evsanix.DataCapture.Core.Common.Geometry
{
    [Register("com/evsanix/datacapture/core/common/geometry/SizeWithUnitAndAspect", DoNotGenerateAcw = true)]
    public sealed class SizeWithUnitAndAspect : Java.Lang.Object
    {
        private static readonly JniPeerMembers _members = new XAPeerMembers("com/evsanix/datacapture/core/common/geometry/SizeWithUnitAndAspect", typeof(SizeWithUnitAndAspect));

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
        /// Binds an existing Java reference, for example one returned by another Java call.
        /// </summary>
        internal SizeWithUnitAndAspect(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Internal-only constructor: the impl handle is read through Java.Lang.Object and passed
        /// as the single JNI argument, or as IntPtr.Zero when impl is null.
        /// </summary>
        [Register(".ctor", "(Lcom/evsanix/datacapture/core/internal/sdk/common/geometry/NativeSizeWithUnitAndAspect;)V", "")]
        internal unsafe SizeWithUnitAndAspect(NativeSizeWithUnitAndAspect impl)
            : base(global::System.IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != global::System.IntPtr.Zero)
                return;

            const string __id = "(Lcom/evsanix/datacapture/core/internal/sdk/common/geometry/NativeSizeWithUnitAndAspect;)V";
            try
            {
                var __args = stackalloc global::Java.Interop.JniArgumentValue[1];
                __args[0] = new global::Java.Interop.JniArgumentValue((impl == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object)impl).Handle);
                var __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), __args);
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance(__id, this, __args);
            }
            finally
            {
                // Keeps impl reachable until construction finishes, since only its raw handle went
                // into the argument slot.
                System.GC.KeepAlive(impl);
            }
        }

        public unsafe SizeWithAspect HeightAndAspectRatio
        {
            [Register("getHeightAndAspectRatio", "()Lcom/evsanix/datacapture/core/common/geometry/SizeWithAspect;", "")]
            get
            {
                // Nothing here checks SizingMode before calling, so any of the four form getters
                // can be read whatever the mode is; what each returns is decided by the Java side.
                var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getHeightAndAspectRatio.()Lcom/evsanix/datacapture/core/common/geometry/SizeWithAspect;", this, null);
                return GetObject<SizeWithAspect>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe SizeWithAspect ShorterDimensionAndAspectRatio
        {
            [Register("getShorterDimensionAndAspectRatio", "()Lcom/evsanix/datacapture/core/common/geometry/SizeWithAspect;", "")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getShorterDimensionAndAspectRatio.()Lcom/evsanix/datacapture/core/common/geometry/SizeWithAspect;", this, null);
                return GetObject<SizeWithAspect>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe SizingMode SizingMode
        {
            [Register("getSizingMode", "()Lcom/evsanix/datacapture/core/common/geometry/SizingMode;", "")]
            get
            {
                // Returns a wrapper around the Java enum constant; for example, a Java
                // WIDTH_AND_HEIGHT constant corresponds to SizingMode.WidthAndHeight.
                var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getSizingMode.()Lcom/evsanix/datacapture/core/common/geometry/SizingMode;", this, null);
                return GetObject<SizingMode>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe SizeWithAspect WidthAndAspectRatio
        {
            [Register("getWidthAndAspectRatio", "()Lcom/evsanix/datacapture/core/common/geometry/SizeWithAspect;", "")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getWidthAndAspectRatio.()Lcom/evsanix/datacapture/core/common/geometry/SizeWithAspect;", this, null);
                return GetObject<SizeWithAspect>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe SizeWithUnit WidthAndHeight
        {
            [Register("getWidthAndHeight", "()Lcom/evsanix/datacapture/core/common/geometry/SizeWithUnit;", "")]
            get
            {
                // Unlike the other three form getters, this one returns a SizeWithUnit carrying
                // both width and height rather than one dimension with an aspect.
                var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getWidthAndHeight.()Lcom/evsanix/datacapture/core/common/geometry/SizeWithUnit;", this, null);
                return GetObject<SizeWithUnit>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register("toJson", "()Ljava/lang/String;", "")]
        public unsafe string ToJson()
        {
            // Virtual call to the Java toJson; JNIEnv.GetString converts the returned Java string
            // to a managed string and releases the local reference.
            var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod("toJson.()Ljava/lang/String;", this, null);
            return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }
    }
}
