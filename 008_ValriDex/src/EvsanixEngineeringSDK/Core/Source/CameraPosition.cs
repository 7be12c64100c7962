/*
 * Wraps a Java enum of camera positions so .NET code can use its constants as objects. Each static
 * property reads the matching Java static field through JNI on every access and turns the returned
 * local reference into a managed wrapper. ValueOf and Values call the Java enum's own static
 * methods. The shared _members table supplies the Java class handle and resolves every field and
 * method by its "name.signature" key.
 */
using System;
using System.Linq;
using Android.Runtime;
using Java.Interop;
using JI = Java.Interop;
namespace Evsanix.DataCapture.Core.Source {
	/// <summary>
	/// <para>Object representing the physical camera that is mainly used.</para>
	/// </summary>
	/// <JavaInteropClass>com.evsanix.datacapture.core.source.CameraPosition</JavaInteropClass>
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/source/CameraPosition", DoNotGenerateAcw=true)]
	public sealed class CameraPosition : global::Java.Lang.Enum {

		/// <summary>
		/// <para>The current position of the camera is unspecified.</para>
		/// </summary>
		/// <CDInterface name='CameraPosition.UNSPECIFIED' />
		[global::Android.Runtime.Register ("UNSPECIFIED")]
		public static Evsanix.DataCapture.Core.Source.CameraPosition Unspecified {
			get {
				// GetObjectValue returns a local JNI reference to the Java constant, and
				// TransferLocalRef hands that reference to the wrapper, so the caller has nothing
				// to release.
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.CameraPosition> (_members.StaticFields.GetObjectValue ("UNSPECIFIED.Lcom/evsanix/datacapture/core/source/CameraPosition;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// <para>Indicates that the camera is pointing towards the user.</para>
		/// </summary>
		/// <CDInterface name='CameraPosition.USER_FACING' />
		[global::Android.Runtime.Register ("USER_FACING")]
		public static Evsanix.DataCapture.Core.Source.CameraPosition UserFacing {
			get {
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.CameraPosition> (_members.StaticFields.GetObjectValue ("USER_FACING.Lcom/evsanix/datacapture/core/source/CameraPosition;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// <para>Indicates that the camera is pointing away from the user.</para>
		/// </summary>
		/// <CDInterface name='CameraPosition.WORLD_FACING' />
		[global::Android.Runtime.Register ("WORLD_FACING")]
		public static Evsanix.DataCapture.Core.Source.CameraPosition WorldFacing {
			get {
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.CameraPosition> (_members.StaticFields.GetObjectValue ("WORLD_FACING.Lcom/evsanix/datacapture/core/source/CameraPosition;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Hides the base class's class_ref so code that asks this type for its Java class gets
		/// CameraPosition's class handle, not that of java.lang.Enum.
		/// </summary>
		internal static new IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// JniPeerMembers, ThresholdClass and ThresholdType give the Java.Lang.Object base this
		/// binding's member table, Java class and managed type, so calls through the base resolve
		/// against CameraPosition.
		/// </summary>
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
		/// Used by the binding runtime to wrap an existing Java object, and transfer says who owns
		/// the incoming reference; enum values are never created from .NET.
		/// </summary>
		internal CameraPosition (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register ("valueOf", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/source/CameraPosition;", "")]
		internal static unsafe Evsanix.DataCapture.Core.Source.CameraPosition ValueOf (string name)
		{
			// The Java string is a local reference that the finally block deletes whether the call
			// returns or throws. A name that is not a constant makes the Java valueOf throw.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/source/CameraPosition;", __args);
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.CameraPosition> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		[Register ("values", "()[Lcom/evsanix/datacapture/core/source/CameraPosition;", "")]
		internal static unsafe Evsanix.DataCapture.Core.Source.CameraPosition[] Values ()
		{
		    // Java's values() returns a fresh array of every constant, and JNIEnv.GetArray copies
		    // it into a managed array of wrappers while taking over the local reference.
		    return (Evsanix.DataCapture.Core.Source.CameraPosition[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/evsanix/datacapture/core/source/CameraPosition;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (Evsanix.DataCapture.Core.Source.CameraPosition));
		}

		/// <summary>
		/// Created once per type and keyed by the Java class name. Each lookup string pairs a
		/// member name with its JNI signature, so a wrong signature fails only when that member is
		/// first used.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/source/CameraPosition", typeof (CameraPosition));
	}
}
