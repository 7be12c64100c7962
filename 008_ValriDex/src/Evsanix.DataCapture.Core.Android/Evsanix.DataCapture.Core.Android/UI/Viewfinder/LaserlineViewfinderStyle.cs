/*
 * Exposes the two constants of a Java enum, ANIMATED and LEGACY, to managed code as a sealed
 * Java.Lang.Enum peer. Every access crosses JNI: the static properties read the Java static
 * fields, ValueOf and Values call the enum's static methods, and each returned handle is turned
 * into managed wrappers through GetObject or JNIEnv.GetArray. All lookups go through the one
 * shared _members table, which is keyed by the Java class path given in its constructor, so that
 * path must match the Java class exactly.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.UI.Viewfinder
{
    [Register("com/evsanix/datacapture/core/ui/viewfinder/LaserlineViewfinderStyle", DoNotGenerateAcw = true)]
    public sealed class LaserlineViewfinderStyle
        : Java.Lang.Enum
    {
        /// <summary>
        /// Caches the JNI class and member IDs for the Java class; each member key passed to it has
        /// the form name.descriptor, a field name plus its type for static fields and a method name
        /// plus its signature for methods.
        /// </summary>
        private static readonly JniPeerMembers _members =
            new XAPeerMembers("com/evsanix/datacapture/core/ui/viewfinder/LaserlineViewfinderStyle", typeof(LaserlineViewfinderStyle));

        [Register("ANIMATED")]
        public static LaserlineViewfinderStyle Animated
        {
            get
            {
                // Reads the static field on every access instead of keeping a managed copy;
                // TransferLocalRef hands the returned local reference to GetObject so it is
                // released once the peer is found or created.
                JniObjectReference value = _members.StaticFields.GetObjectValue(
                    "ANIMATED.Lcom/evsanix/datacapture/core/ui/viewfinder/LaserlineViewfinderStyle;");
                return GetObject<LaserlineViewfinderStyle>(value.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register("LEGACY")]
        public static LaserlineViewfinderStyle Legacy
        {
            get
            {
                JniObjectReference value = _members.StaticFields.GetObjectValue(
                    "LEGACY.Lcom/evsanix/datacapture/core/ui/viewfinder/LaserlineViewfinderStyle;");
                return GetObject<LaserlineViewfinderStyle>(value.Handle, JniHandleOwnership.TransferLocalRef);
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

        /// <summary>
        /// ThresholdClass and ThresholdType identify the Java class and managed type this binding
        /// describes; the binding runtime compares them with the actual object to choose between
        /// virtual and non-virtual Java calls.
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
        /// Used by the runtime to wrap an existing Java constant; transfer says whether this peer
        /// takes over the passed reference.
        /// </summary>
        internal LaserlineViewfinderStyle(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        [Register("valueOf", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/ui/viewfinder/LaserlineViewfinderStyle;", "")]
        public static unsafe LaserlineViewfinderStyle ValueOf(string name)
        {
            // The name becomes a new Java string local reference, deleted in finally so it is
            // freed even when valueOf throws, as Java enums do with IllegalArgumentException for a
            // name matching no constant, for example "animated" in lower case.
            IntPtr nativeName = JNIEnv.NewString(name);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(nativeName);
                JniObjectReference result = _members.StaticMethods.InvokeObjectMethod(
                    "valueOf.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/ui/viewfinder/LaserlineViewfinderStyle;", args);
                return GetObject<LaserlineViewfinderStyle>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(nativeName);
            }
        }

        [Register("values", "()[Lcom/evsanix/datacapture/core/ui/viewfinder/LaserlineViewfinderStyle;", "")]
        public static unsafe LaserlineViewfinderStyle[] Values()
        {
            // Passes no arguments because values() takes none; GetArray builds a managed array of
            // wrappers from the returned Java array and takes ownership of its local reference.
            JniObjectReference result = _members.StaticMethods.InvokeObjectMethod(
                "values.()[Lcom/evsanix/datacapture/core/ui/viewfinder/LaserlineViewfinderStyle;", null);
            return (LaserlineViewfinderStyle[])JNIEnv.GetArray(result.Handle, JniHandleOwnership.TransferLocalRef,
                typeof(LaserlineViewfinderStyle));
        }
    }
}
