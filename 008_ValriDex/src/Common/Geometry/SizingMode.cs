/*
 * Wraps a Java enum and exposes each of its four constants as a static property, plus internal
 * ValueOf and Values lookups. Each property read fetches the Java static field again and wraps it
 * with GetObject, so no managed copy of the constants is kept.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.Common.Geometry
{
    [Register("com/evsanix/datacapture/core/common/geometry/SizingMode", DoNotGenerateAcw = true)]
    public sealed class SizingMode : Java.Lang.Enum
    {
        /// <summary>
        /// Resolves the static field and method names below against the Java enum class.
        /// </summary>
        private static readonly JniPeerMembers _members = new XAPeerMembers("com/evsanix/datacapture/core/common/geometry/SizingMode", typeof(SizingMode));

        [Register("HEIGHT_AND_ASPECT_RATIO")]
        public static SizingMode HeightAndAspectRatio
        {
            get
            {
                // The field descriptor pairs the constant's name with its JNI type; a misspelt
                // name would fail only at runtime, when this property is read.
                var __v = _members.StaticFields.GetObjectValue("HEIGHT_AND_ASPECT_RATIO.Lcom/evsanix/datacapture/core/common/geometry/SizingMode;");
                return GetObject<SizingMode>(__v.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register("SHORTER_DIMENSION_AND_ASPECT_RATIO")]
        public static SizingMode ShorterDimensionAndAspectRatio
        {
            get
            {
                var __v = _members.StaticFields.GetObjectValue("SHORTER_DIMENSION_AND_ASPECT_RATIO.Lcom/evsanix/datacapture/core/common/geometry/SizingMode;");
                return GetObject<SizingMode>(__v.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register("WIDTH_AND_ASPECT_RATIO")]
        public static SizingMode WidthAndAspectRatio
        {
            get
            {
                var __v = _members.StaticFields.GetObjectValue("WIDTH_AND_ASPECT_RATIO.Lcom/evsanix/datacapture/core/common/geometry/SizingMode;");
                return GetObject<SizingMode>(__v.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register("WIDTH_AND_HEIGHT")]
        public static SizingMode WidthAndHeight
        {
            get
            {
                var __v = _members.StaticFields.GetObjectValue("WIDTH_AND_HEIGHT.Lcom/evsanix/datacapture/core/common/geometry/SizingMode;");
                return GetObject<SizingMode>(__v.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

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
        /// Used by GetObject to wrap constants returned from Java; there is no public constructor,
        /// so managed code cannot make new enum values.
        /// </summary>
        internal SizingMode(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        [Register("valueOf", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/common/geometry/SizingMode;", "")]
        internal static unsafe SizingMode ValueOf(string name)
        {
            // The name goes to the Java valueOf, which matches constant names exactly, so
            // "WIDTH_AND_HEIGHT" gives the same constant as WidthAndHeight; an unknown or
            // differently cased name makes the Java call throw. The temporary Java string is
            // deleted in the finally block either way.
            IntPtr native_name = JNIEnv.NewString(name);
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_name);
                var __rm = _members.StaticMethods.InvokeObjectMethod("valueOf.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/common/geometry/SizingMode;", __args);
                return GetObject<SizingMode>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_name);
            }
        }

        [Register("values", "()[Lcom/evsanix/datacapture/core/common/geometry/SizingMode;", "")]
        internal static unsafe SizingMode[] Values()
        {
            var __rm = _members.StaticMethods.InvokeObjectMethod("values.()[Lcom/evsanix/datacapture/core/common/geometry/SizingMode;", null);
            // JNIEnv.GetArray copies the Java array into a managed SizingMode array, wrapping each
            // element and releasing the array's local reference; element order is whatever the
            // Java values() returns.
            return (SizingMode[])JNIEnv.GetArray(__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof(SizingMode));
        }
    }
}
