/*
 * Wraps a Java animation setting for the rectangular viewfinder, configured at construction by a
 * single looping flag; the managed type offers no way to change it afterwards. The public
 * constructor creates the Java object through its (Z)V constructor, while the internal one wraps a
 * handle coming back from Java, for example from RectangularViewfinder.Animation. Reads of
 * Looping, the native implementation and the JSON form are each a fresh JNI call on that Java
 * object.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

using Android.Runtime;
using Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Viewfinder;
using Java.Interop;

namespace Evsanix.DataCapture.Core.UI.Viewfinder
{
    [Register("com/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderAnimation", DoNotGenerateAcw = true)]
    public sealed class RectangularViewfinderAnimation
        : Java.Lang.Object
    {
        private static readonly JniPeerMembers _members =
            new XAPeerMembers("com/evsanix/datacapture/core/ui/viewfinder/RectangularViewfinderAnimation", typeof(RectangularViewfinderAnimation));

        /// <summary>
        /// Public alias of the internal IsLooping getter, so every read makes a JNI call rather
        /// than returning a stored field.
        /// </summary>
        public bool Looping => IsLooping;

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

        internal RectangularViewfinderAnimation(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "(Z)V", "")]
        public unsafe RectangularViewfinderAnimation(bool looping)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string signature = "(Z)V";

            // Skips creation when a Java object is already attached to this peer.
            if (Handle != IntPtr.Zero)
            {
                return;
            }

            // The bool is sent as a Java boolean in the single slot the (Z)V signature declares.
            JniArgumentValue* args = stackalloc JniArgumentValue[1];
            args[0] = new JniArgumentValue(looping);
            JniObjectReference created = _members.InstanceMethods.StartCreateInstance(signature, GetType(), args);
            SetHandle(created.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance(signature, this, args);
        }

        internal unsafe bool IsLooping
        {
            [Register("isLooping", "()Z", "")]
            get
            {
                return _members.InstanceMethods.InvokeAbstractBooleanMethod("isLooping.()Z", this, null);
            }
        }

        [Register("_impl", "()Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeRectangularViewfinderAnimation;", "")]
        internal unsafe NativeRectangularViewfinderAnimation _impl()
        {
            // GetObject wraps the returned Java-side native animation object and releases the
            // local reference.
            JniObjectReference result = _members.InstanceMethods.InvokeAbstractObjectMethod(
                "_impl.()Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeRectangularViewfinderAnimation;", this, null);
            return GetObject<NativeRectangularViewfinderAnimation>(result.Handle, JniHandleOwnership.TransferLocalRef);
        }

        [Register("toJson", "()Ljava/lang/String;", "")]
        public unsafe string ToJson()
        {
            // The returned Java string is converted to a managed string and its local reference
            // released.
            JniObjectReference result = _members.InstanceMethods.InvokeAbstractObjectMethod("toJson.()Ljava/lang/String;", this, null);
            return JNIEnv.GetString(result.Handle, JniHandleOwnership.TransferLocalRef);
        }
    }
}
