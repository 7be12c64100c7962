/*
 * Makes a Java enum of anchor positions usable from C# through JNI. Nine static properties each
 * read one Java static field and wrap the returned reference in a managed Anchor, so every read
 * crosses into Java and nothing is cached on the C# side. All JNI access goes through the shared
 * _members table, which pairs the Java class name with this managed type. Outside code cannot
 * construct an Anchor, because the only constructor is internal and wraps an existing Java
 * reference; values come from the properties, ValueOf or GetValues.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.Common.Geometry {
    /// <summary>
    /// DoNotGenerateAcw tells the Android build not to emit a Java wrapper class for this type,
    /// since the Java class it maps to already exists under the registered name.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute("com/evsanix/datacapture/core/common/geometry/Anchor", DoNotGenerateAcw=true)]
    public sealed class Anchor : global::Java.Lang.Enum {
        /// <summary>
        /// The registered name must match the Java constant exactly, because the field lookup below
        /// uses the same name together with the class's type signature.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute("BOTTOM_CENTER")]
        public static global::Evsanix.DataCapture.Core.Common.Geometry.Anchor BottomCenter {
            get {
                // GetObjectValue returns a local JNI reference to the constant; TransferLocalRef
                // hands that reference to the wrapper, which takes ownership of it and releases
                // the local one, so the caller never deletes anything.
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.Anchor> (_members.StaticFields.GetObjectValue ("BOTTOM_CENTER.Lcom/evsanix/datacapture/core/common/geometry/Anchor;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [global::Android.Runtime.RegisterAttribute("BOTTOM_LEFT")]
        public static global::Evsanix.DataCapture.Core.Common.Geometry.Anchor BottomLeft {
            get {
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.Anchor> (_members.StaticFields.GetObjectValue ("BOTTOM_LEFT.Lcom/evsanix/datacapture/core/common/geometry/Anchor;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [global::Android.Runtime.RegisterAttribute("BOTTOM_RIGHT")]
        public static global::Evsanix.DataCapture.Core.Common.Geometry.Anchor BottomRight {
            get {
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.Anchor> (_members.StaticFields.GetObjectValue ("BOTTOM_RIGHT.Lcom/evsanix/datacapture/core/common/geometry/Anchor;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [global::Android.Runtime.RegisterAttribute("CENTER")]
        public static global::Evsanix.DataCapture.Core.Common.Geometry.Anchor Center {
            get {
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.Anchor> (_members.StaticFields.GetObjectValue ("CENTER.Lcom/evsanix/datacapture/core/common/geometry/Anchor;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [global::Android.Runtime.RegisterAttribute("CENTER_LEFT")]
        public static global::Evsanix.DataCapture.Core.Common.Geometry.Anchor CenterLeft {
            get {
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.Anchor> (_members.StaticFields.GetObjectValue ("CENTER_LEFT.Lcom/evsanix/datacapture/core/common/geometry/Anchor;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [global::Android.Runtime.RegisterAttribute("CENTER_RIGHT")]
        public static global::Evsanix.DataCapture.Core.Common.Geometry.Anchor CenterRight {
            get {
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.Anchor> (_members.StaticFields.GetObjectValue ("CENTER_RIGHT.Lcom/evsanix/datacapture/core/common/geometry/Anchor;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [global::Android.Runtime.RegisterAttribute("TOP_CENTER")]
        public static global::Evsanix.DataCapture.Core.Common.Geometry.Anchor TopCenter {
            get {
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.Anchor> (_members.StaticFields.GetObjectValue ("TOP_CENTER.Lcom/evsanix/datacapture/core/common/geometry/Anchor;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [global::Android.Runtime.RegisterAttribute("TOP_LEFT")]
        public static global::Evsanix.DataCapture.Core.Common.Geometry.Anchor TopLeft {
            get {
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.Anchor> (_members.StaticFields.GetObjectValue ("TOP_LEFT.Lcom/evsanix/datacapture/core/common/geometry/Anchor;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [global::Android.Runtime.RegisterAttribute("TOP_RIGHT")]
        public static global::Evsanix.DataCapture.Core.Common.Geometry.Anchor TopRight {
            get {
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.Anchor> (_members.StaticFields.GetObjectValue ("TOP_RIGHT.Lcom/evsanix/datacapture/core/common/geometry/Anchor;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// One table per class holds the Java class handle and cached method and field IDs; every
        /// property, constructor and call in this class looks up its target through it by the
        /// "name.signature" strings.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/evsanix/datacapture/core/common/geometry/Anchor", typeof (Anchor));

        /// <summary>
        /// Hides the inherited class_ref so code inside the assembly gets the JNI class handle for
        /// this Java class rather than for java.lang.Enum.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// The base Java.Lang.Object uses this table for its own JNI calls on the instance, so it
        /// must return this class's table and not a base one.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// The base class compares the instance's runtime type with ThresholdType and uses this
        /// class handle when it decides how to dispatch calls into Java.
        /// </summary>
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
        /// Used when a Java reference is wrapped, as GetObject does above; transfer says whether
        /// the new wrapper takes over the reference or leaves it with the caller.
        /// </summary>
        internal Anchor (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// Resolves a constant by its Java name, for example "TOP_LEFT" gives the same Java
        /// constant as TopLeft; a name matching no constant makes the Java enum throw instead of
        /// returning.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute ("valueOf", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/common/geometry/Anchor;", "")]
        internal static unsafe global::Evsanix.DataCapture.Core.Common.Geometry.Anchor ValueOf (string name)
        {
            const string __id = "valueOf.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/common/geometry/Anchor;";
            // The C# string is copied into a new Java string, whose local reference this method
            // owns and must release.
            IntPtr native_name = JNIEnv.NewString (name);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_name);
                var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
                return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.Anchor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                // Runs even when valueOf throws, so an unknown name does not leave the Java
                // string's local reference behind.
                JNIEnv.DeleteLocalRef (native_name);
            }
        }

        /// <summary>
        /// Each call asks Java for a fresh array of all constants, in the order Java returns them,
        /// and converts it into a new managed array.
        /// </summary>
        [global::Android.Runtime.RegisterAttribute ("values", "()[Lcom/evsanix/datacapture/core/common/geometry/Anchor;", "")]
        public static unsafe global::Evsanix.DataCapture.Core.Common.Geometry.Anchor[] GetValues ()
        {
            const string __id = "values.()[Lcom/evsanix/datacapture/core/common/geometry/Anchor;";
            var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
            // GetArray copies the elements into Anchor wrappers and, with TransferLocalRef,
            // releases the local reference to the Java array afterwards.
            return (global::Evsanix.DataCapture.Core.Common.Geometry.Anchor[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Evsanix.DataCapture.Core.Common.Geometry.Anchor));
        }
    }
}
