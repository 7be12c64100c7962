/*
 * Lets managed code call any Java object that implements the Viewfinder interface, and lets Java
 * call back into managed viewfinders. Construction checks that the handle really implements the
 * interface, then keeps a global reference to the object's concrete class, which serves as
 * ThresholdClass and as the class the _viewfinderImpl method ID is looked up on. Calls from
 * managed code go out through _viewfinderImpl, while calls from Java arrive through the lazily
 * built n__viewfinderImpl delegate. Dispose releases the class reference.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

using Android.Runtime;
using Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Viewfinder;
using Java.Interop;

namespace Evsanix.DataCapture.Core.UI.Viewfinder
{
    [Register("com/evsanix/datacapture/core/ui/viewfinder/Viewfinder", DoNotGenerateAcw = true)]
    internal class IViewfinderInvoker
        : Java.Lang.Object, IViewfinder
    {
        /// <summary>
        /// Keyed by the interface path; used for the interface class and the managed type, not for
        /// method calls.
        /// </summary>
        private static readonly JniPeerMembers _members =
            new XAPeerMembers("com/evsanix/datacapture/core/ui/viewfinder/Viewfinder", typeof(IViewfinderInvoker));

        /// <summary>
        /// Shared by all instances and built once on first request; holding it in a static field
        /// keeps the delegate reachable for as long as Java may call it.
        /// </summary>
        private static Delegate cb__viewfinderImpl;

        /// <summary>
        /// Global reference to the wrapped object's runtime class, not the interface; zero after
        /// Dispose.
        /// </summary>
        private IntPtr class_ref;
        /// <summary>
        /// Method ID cached on the first _viewfinderImpl call; IntPtr.Zero means not yet looked up.
        /// </summary>
        private IntPtr id__viewfinderImpl;

        public IViewfinderInvoker(IntPtr handle, JniHandleOwnership transfer)
            : base(Validate(handle), transfer)
        {
            // GetObjectClass returns a local reference, so it is promoted to a global one for
            // storage and the local one is deleted at once.
            IntPtr localClass = JNIEnv.GetObjectClass(Handle);
            class_ref = JNIEnv.NewGlobalRef(localClass);
            JNIEnv.DeleteLocalRef(localClass);
        }

        private static IntPtr java_class_ref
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
            get { return class_ref; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        public static IViewfinder GetObject(IntPtr handle, JniHandleOwnership transfer)
        {
            return GetObject<IViewfinder>(handle, transfer);
        }

        private static IntPtr Validate(IntPtr handle)
        {
            // Example: a handle to a java.lang.String fails this check and the message names
            // java.lang.String as the source type.
            if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
            {
                throw new InvalidCastException("Unable to convert instance of type '"
                    + JNIEnv.GetClassNameFromInstance(handle)
                    + "' to type 'com.evsanix.datacapture.core.ui.viewfinder.Viewfinder'.");
            }
            return handle;
        }

        protected override void Dispose(bool disposing)
        {
            // Deleting only when non-zero and then zeroing makes a second Dispose harmless.
            if (class_ref != IntPtr.Zero)
            {
                JNIEnv.DeleteGlobalRef(class_ref);
            }
            class_ref = IntPtr.Zero;
            base.Dispose(disposing);
        }

        private static Delegate Get_viewfinderImplHandler()
        {
            if (cb__viewfinderImpl == null)
            {
                // Wraps n__viewfinderImpl so exceptions are handled at the JNI boundary; the
                // delegate shape takes the JNI environment and the Java this pointer and returns
                // an object reference.
                cb__viewfinderImpl = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n__viewfinderImpl));
            }
            return cb__viewfinderImpl;
        }

        private static IntPtr n__viewfinderImpl(IntPtr jnienv, IntPtr native__this)
        {
            // DoNotTransfer because native__this belongs to the Java caller; the managed peer's
            // own _viewfinderImpl then supplies the result.
            IViewfinder viewfinder = GetObject<IViewfinder>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The result goes back as a new local reference, which Java takes as the method's
            // return value.
            return JNIEnv.ToLocalJniHandle(viewfinder._viewfinderImpl());
        }

        public NativeViewfinder _viewfinderImpl()
        {
            // The ID is resolved against the concrete class in class_ref, so the lookup finds the
            // method that object actually has.
            if (id__viewfinderImpl == IntPtr.Zero)
            {
                id__viewfinderImpl = JNIEnv.GetMethodID(class_ref, "_viewfinderImpl",
                    "()Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeViewfinder;");
            }
            // Calls through the cached ID with no arguments; GetObject wraps the returned local
            // reference and releases it.
            IntPtr result = JNIEnv.CallObjectMethod(Handle, id__viewfinderImpl);
            return GetObject<NativeViewfinder>(result, JniHandleOwnership.TransferLocalRef);
        }
    }
}
