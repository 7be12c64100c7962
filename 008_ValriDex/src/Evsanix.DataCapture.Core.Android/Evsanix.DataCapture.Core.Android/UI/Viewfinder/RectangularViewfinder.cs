/*
 * Wraps a Java rectangular viewfinder object so managed code can create one and change how it
 * looks. Instances come either from the static Create overloads, which forward to internal
 * constructors that build the Java object with the matching constructor signature, or from the
 * runtime wrapping an existing handle. After that every property and method is a direct JNI call
 * on the held Java object, so color, dimming, animation and size live on the Java side and are
 * read back on each access. Object arguments travel as their JNI handles, with null becoming Java
 * null, and are kept alive until the call returns.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

using Android.Runtime;
using Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Viewfinder;
using Java.Interop;

namespace Evsanix.DataCapture.Core.UI.Viewfinder
{
    [Register("com/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinder", DoNotGenerateAcw = true)]
    public sealed class RectangularViewfinder
        : Java.Lang.Object, IViewfinder
    {
        /// <summary>
        /// Per-class JNI lookup table shared by all instances; every member string below is a Java
        /// name plus JNI descriptor and must match the Java member's name and signature exactly.
        /// </summary>
        private static readonly JniPeerMembers _members =
            new XAPeerMembers("com/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinder", typeof(RectangularViewfinder));

        /// <summary>
        /// The Create overloads are the public way to construct; each maps one-to-one onto an
        /// internal constructor and so onto the Java constructor with the same arguments, e.g.
        /// Create(style) runs the Java constructor whose signature takes a
        /// RectangularViewfinderStyle and returns void.
        /// </summary>
        public static RectangularViewfinder Create()
        {
            return new RectangularViewfinder();
        }

        public static RectangularViewfinder Create(RectangularViewfinderStyle style)
        {
            return new RectangularViewfinder(style);
        }

        public static RectangularViewfinder Create(RectangularViewfinderStyle style,
            RectangularViewfinderLineStyle lineStyle)
        {
            return new RectangularViewfinder(style, lineStyle);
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

        /// <summary>
        /// Tells the binding runtime which Java class this wrapper binds, used when choosing
        /// between virtual and non-virtual calls.
        /// </summary>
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
        /// Wraps an existing Java object, as when a handle comes back from Java; no Java
        /// constructor runs.
        /// </summary>
        internal RectangularViewfinder(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "()V", "")]
        internal unsafe RectangularViewfinder()
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string signature = "()V";

            // A non-zero handle means a Java object is already attached to this peer, so the
            // constructor returns rather than create a second Java object for one wrapper.
            if (Handle != IntPtr.Zero)
            {
                return;
            }

            // StartCreateInstance makes the Java object for this signature, SetHandle binds it to
            // this peer and takes over the local reference, and FinishCreateInstance completes
            // construction with the same signature and arguments; the three must run in this
            // order.
            JniObjectReference created = _members.InstanceMethods.StartCreateInstance(signature, GetType(), null);
            SetHandle(created.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance(signature, this, null);
        }

        [Register(".ctor", "(Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeRectangularViewfinder;)V", "")]
        internal unsafe RectangularViewfinder(NativeRectangularViewfinder impl)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string signature = "(Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeRectangularViewfinder;)V";

            if (Handle != IntPtr.Zero)
            {
                return;
            }

            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                // A null impl is sent as a Java null reference, leaving any null check to the Java
                // constructor.
                args[0] = new JniArgumentValue(impl == null ? IntPtr.Zero : impl.Handle);
                JniObjectReference created = _members.InstanceMethods.StartCreateInstance(signature, GetType(), args);
                SetHandle(created.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance(signature, this, args);
            }
            finally
            {
                // Keeps impl reachable until the JNI calls return, so finalization cannot release
                // its handle while Java still uses it.
                GC.KeepAlive(impl);
            }
        }

        [Register(".ctor", "(Lcom/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderStyle;)V", "")]
        internal unsafe RectangularViewfinder(RectangularViewfinderStyle style)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string signature = "(Lcom/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderStyle;)V";

            if (Handle != IntPtr.Zero)
            {
                return;
            }

            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                // The cast to Java.Lang.Object reads the style wrapper's JNI handle; a null style
                // becomes a Java null.
                args[0] = new JniArgumentValue(style == null ? IntPtr.Zero : ((Java.Lang.Object)style).Handle);
                JniObjectReference created = _members.InstanceMethods.StartCreateInstance(signature, GetType(), args);
                SetHandle(created.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance(signature, this, args);
            }
            finally
            {
                GC.KeepAlive(style);
            }
        }

        [Register(".ctor", "(Lcom/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderStyle;Lcom/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderLineStyle;)V", "")]
        internal unsafe RectangularViewfinder(RectangularViewfinderStyle style, RectangularViewfinderLineStyle lineStyle)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string signature = "(Lcom/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderStyle;Lcom/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderLineStyle;)V";

            if (Handle != IntPtr.Zero)
            {
                return;
            }

            try
            {
                // Two slots in the order of the Java signature, style first and line style second;
                // swapping them would pass objects of the wrong Java type.
                JniArgumentValue* args = stackalloc JniArgumentValue[2];
                args[0] = new JniArgumentValue(style == null ? IntPtr.Zero : ((Java.Lang.Object)style).Handle);
                args[1] = new JniArgumentValue(lineStyle == null ? IntPtr.Zero : ((Java.Lang.Object)lineStyle).Handle);
                JniObjectReference created = _members.InstanceMethods.StartCreateInstance(signature, GetType(), args);
                SetHandle(created.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance(signature, this, args);
            }
            finally
            {
                // Both wrappers stay reachable until construction has finished on the Java side.
                GC.KeepAlive(style);
                GC.KeepAlive(lineStyle);
            }
        }

        public unsafe RectangularViewfinderAnimation Animation
        {
            [Register("getAnimation", "()Lcom/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderAnimation;", "")]
            get
            {
                // Each read asks Java for the current animation; a Java null result yields a
                // managed null.
                JniObjectReference result = _members.InstanceMethods.InvokeAbstractObjectMethod(
                    "getAnimation.()Lcom/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderAnimation;", this, null);
                return GetObject<RectangularViewfinderAnimation>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setAnimation", "(Lcom/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderAnimation;)V", "")]
            set
            {
                try
                {
                    JniArgumentValue* args = stackalloc JniArgumentValue[1];
                    // A null value is sent as a Java null reference.
                    args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                    _members.InstanceMethods.InvokeAbstractVoidMethod(
                        "setAnimation.(Lcom/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderAnimation;)V", this, args);
                }
                finally
                {
                    GC.KeepAlive(value);
                }
            }
        }

        /// <summary>
        /// The color is exchanged as a raw 32-bit Java int; the managed side applies no conversion
        /// or check.
        /// </summary>
        public unsafe int Color
        {
            [Register("getColor", "()I", "")]
            get
            {
                return _members.InstanceMethods.InvokeAbstractInt32Method("getColor.()I", this, null);
            }
            [Register("setColor", "(I)V", "")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeAbstractVoidMethod("setColor.(I)V", this, args);
            }
        }

        /// <summary>
        /// No range is checked here; the float goes to Java unchanged and is read back from Java on
        /// each get.
        /// </summary>
        public unsafe float Dimming
        {
            [Register("getDimming", "()F", "")]
            get
            {
                return _members.InstanceMethods.InvokeAbstractSingleMethod("getDimming.()F", this, null);
            }
            [Register("setDimming", "(F)V", "")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeAbstractVoidMethod("setDimming.(F)V", this, args);
            }
        }

        /// <summary>
        /// DisabledColor and DisabledDimming mirror Color and Dimming as separate Java properties
        /// with their own getters and setters.
        /// </summary>
        public unsafe int DisabledColor
        {
            [Register("getDisabledColor", "()I", "")]
            get
            {
                return _members.InstanceMethods.InvokeAbstractInt32Method("getDisabledColor.()I", this, null);
            }
            [Register("setDisabledColor", "(I)V", "")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeAbstractVoidMethod("setDisabledColor.(I)V", this, args);
            }
        }

        public unsafe float DisabledDimming
        {
            [Register("getDisabledDimming", "()F", "")]
            get
            {
                return _members.InstanceMethods.InvokeAbstractSingleMethod("getDisabledDimming.()F", this, null);
            }
            [Register("setDisabledDimming", "(F)V", "")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeAbstractVoidMethod("setDisabledDimming.(F)V", this, args);
            }
        }

        /// <summary>
        /// Read-only in this wrapper; the managed surface sets the line style only through the
        /// two-argument Create overload.
        /// </summary>
        public unsafe RectangularViewfinderLineStyle LineStyle
        {
            [Register("getLineStyle", "()Lcom/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderLineStyle;", "")]
            get
            {
                JniObjectReference result = _members.InstanceMethods.InvokeAbstractObjectMethod(
                    "getLineStyle.()Lcom/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderLineStyle;", this, null);
                return GetObject<RectangularViewfinderLineStyle>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Unlike the neighbouring getters this one uses InvokeNonvirtualObjectMethod, so it runs
        /// the RectangularViewfinder class's own Java implementation of the getter.
        /// </summary>
        public unsafe Evsanix.DataCapture.Core.Common.Geometry.SizeWithUnitAndAspect SizeWithUnitAndAspect
        {
            [Register("getSizeWithUnitAndAspect", "()Lcom/evsanix/datacapture/core/common/geometry/SizeWithUnitAndAspect;", "")]
            get
            {
                JniObjectReference result = _members.InstanceMethods.InvokeNonvirtualObjectMethod(
                    "getSizeWithUnitAndAspect.()Lcom/evsanix/datacapture/core/common/geometry/SizeWithUnitAndAspect;", this, null);
                return GetObject<Evsanix.DataCapture.Core.Common.Geometry.SizeWithUnitAndAspect>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe RectangularViewfinderStyle Style
        {
            [Register("getStyle", "()Lcom/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderStyle;", "")]
            get
            {
                JniObjectReference result = _members.InstanceMethods.InvokeAbstractObjectMethod(
                    "getStyle.()Lcom/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderStyle;", this, null);
                return GetObject<RectangularViewfinderStyle>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Returns the Java-side native implementation object; internal, so only this assembly
        /// reaches it.
        /// </summary>
        [Register("_impl", "()Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeRectangularViewfinder;", "")]
        internal unsafe NativeRectangularViewfinder _impl()
        {
            JniObjectReference result = _members.InstanceMethods.InvokeAbstractObjectMethod(
                "_impl.()Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeRectangularViewfinder;", this, null);
            return GetObject<NativeRectangularViewfinder>(result.Handle, JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>
        /// Public because it implements the IViewfinder member that the interface invoker's Java
        /// callback calls on managed viewfinders.
        /// </summary>
        [Register("_viewfinderImpl", "()Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeViewfinder;", "")]
        public unsafe NativeViewfinder _viewfinderImpl()
        {
            JniObjectReference result = _members.InstanceMethods.InvokeAbstractObjectMethod(
                "_viewfinderImpl.()Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeViewfinder;", this, null);
            return GetObject<NativeViewfinder>(result.Handle, JniHandleOwnership.TransferLocalRef);
        }

        [Register("setHeightAndAspectRatio", "(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;F)V", "")]
        public unsafe void SetHeightAndAspectRatio(Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit height,
            float widthToHeightAspectRatio)
        {
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[2];
                // The height wrapper goes first as a JNI handle and the ratio second as a Java
                // float, matching the descriptor; a null height reaches Java as null.
                args[0] = new JniArgumentValue(height == null ? IntPtr.Zero : height.Handle);
                args[1] = new JniArgumentValue(widthToHeightAspectRatio);
                _members.InstanceMethods.InvokeAbstractVoidMethod(
                    "setHeightAndAspectRatio.(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;F)V", this, args);
            }
            finally
            {
                GC.KeepAlive(height);
            }
        }

        [Register("setShorterDimensionAndAspectRatio", "(FF)V", "")]
        public unsafe void SetShorterDimensionAndAspectRatio(float fraction, float aspectRatio)
        {
            JniArgumentValue* args = stackalloc JniArgumentValue[2];
            // Both floats go to Java unchanged in the order fraction, then aspectRatio; nothing is
            // validated here, so zero or negative values reach Java as given.
            args[0] = new JniArgumentValue(fraction);
            args[1] = new JniArgumentValue(aspectRatio);
            _members.InstanceMethods.InvokeAbstractVoidMethod("setShorterDimensionAndAspectRatio.(FF)V", this, args);
        }

        [Register("setSize", "(Lcom/evsanix/datacapture/core/common/geometry/SizeWithUnit;)V", "")]
        public unsafe void SetSize(Evsanix.DataCapture.Core.Common.Geometry.SizeWithUnit size)
        {
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(size == null ? IntPtr.Zero : size.Handle);
                // Called non-virtually, like the SizeWithUnitAndAspect getter, while the other
                // setters use the virtual form.
                _members.InstanceMethods.InvokeNonvirtualVoidMethod(
                    "setSize.(Lcom/evsanix/datacapture/core/common/geometry/SizeWithUnit;)V", this, args);
            }
            finally
            {
                GC.KeepAlive(size);
            }
        }

        [Register("setWidthAndAspectRatio", "(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;F)V", "")]
        public unsafe void SetWidthAndAspectRatio(Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit width,
            float heightToWidthAspectRatio)
        {
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[2];
                // Mirrors SetHeightAndAspectRatio, with the width wrapper in the first slot and
                // heightToWidthAspectRatio in the second.
                args[0] = new JniArgumentValue(width == null ? IntPtr.Zero : width.Handle);
                args[1] = new JniArgumentValue(heightToWidthAspectRatio);
                _members.InstanceMethods.InvokeAbstractVoidMethod(
                    "setWidthAndAspectRatio.(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;F)V", this, args);
            }
            finally
            {
                // Keeps width alive until setWidthAndAspectRatio has returned.
                GC.KeepAlive(width);
            }
        }
    }
}
