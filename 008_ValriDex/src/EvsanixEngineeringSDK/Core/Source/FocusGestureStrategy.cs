/*
 * Wraps the Java enum that selects how a focus gesture is handled, and is used by
 * CameraSettings.FocusGestureStrategy. Each constant property reads its Java static field through
 * JNI on every access, and ValueOf and Values forward to the Java enum's static methods. Unlike
 * CameraPosition, ValueOf and Values are public here, so callers outside the assembly can look up
 * strategies by name. Every lookup goes through the static _members table for this Java class.
 */
using System;
using Android.Runtime;
using Java.Interop;
using JI = Java.Interop;
namespace Evsanix.DataCapture.Core.Source {
	/// <summary>
	/// <para>The focus gesture strategy of the camera. See <see cref="CameraSettings.FocusGestureStrategy" />.</para>
	/// </summary>
	/// <JavaInteropClass>com.evsanix.datacapture.core.source.FocusGestureStrategy</JavaInteropClass>
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/source/FocusGestureStrategy", DoNotGenerateAcw=true)]
	public sealed class FocusGestureStrategy : global::Java.Lang.Enum {

		/// <summary>
		/// <para>Use auto focus on tap on the device camera.</para>
		/// </summary>
		/// <CDInterface name='FocusGestureStrategy.AUTO_ON_LOCATION' />
		[global::Android.Runtime.Register ("AUTO_ON_LOCATION")]
		public static Evsanix.DataCapture.Core.Source.FocusGestureStrategy AutoOnLocation {
			get {
				// The static field is read again on each access, and the wrapper takes the local
				// reference.
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.FocusGestureStrategy> (_members.StaticFields.GetObjectValue ("AUTO_ON_LOCATION.Lcom/evsanix/datacapture/core/source/FocusGestureStrategy;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// <para>Use manual focus on tap on the device camera.</para>
		/// </summary>
		/// <CDInterface name='FocusGestureStrategy.MANUAL' />
		[global::Android.Runtime.Register ("MANUAL")]
		public static Evsanix.DataCapture.Core.Source.FocusGestureStrategy Manual {
			get {
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.FocusGestureStrategy> (_members.StaticFields.GetObjectValue ("MANUAL.Lcom/evsanix/datacapture/core/source/FocusGestureStrategy;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// <para>Use manual focus on tap on the device camera until the next capture.</para>
		/// </summary>
		/// <CDInterface name='FocusGestureStrategy.MANUAL_UNTIL_CAPTURE' />
		[global::Android.Runtime.Register ("MANUAL_UNTIL_CAPTURE")]
		public static Evsanix.DataCapture.Core.Source.FocusGestureStrategy ManualUntilCapture {
			get {
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.FocusGestureStrategy> (_members.StaticFields.GetObjectValue ("MANUAL_UNTIL_CAPTURE.Lcom/evsanix/datacapture/core/source/FocusGestureStrategy;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// <para>Disables the focus gesture on the device camera.</para>
		/// </summary>
		/// <CDInterface name='FocusGestureStrategy.NONE' />
		[global::Android.Runtime.Register ("NONE")]
		public static Evsanix.DataCapture.Core.Source.FocusGestureStrategy None {
			get {
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.FocusGestureStrategy> (_members.StaticFields.GetObjectValue ("NONE.Lcom/evsanix/datacapture/core/source/FocusGestureStrategy;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Hides the inherited class_ref and returns the FocusGestureStrategy Java class handle.
		/// </summary>
		internal static new IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// This override and the two threshold properties below bind the Java.Lang.Object base to
		/// this type's member table, Java class and managed type.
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
		/// Only the binding runtime calls this to wrap a Java enum constant it already has.
		/// </summary>
		internal FocusGestureStrategy (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register ("valueOf", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/source/FocusGestureStrategy;", "")]
		public static unsafe Evsanix.DataCapture.Core.Source.FocusGestureStrategy ValueOf (string name)
		{
			// The name's Java string is a local reference, deleted in finally even when valueOf
			// throws for an unknown name.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/source/FocusGestureStrategy;", __args);
				// The returned constant's local reference moves to the managed wrapper.
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.FocusGestureStrategy> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		[Register ("values", "()[Lcom/evsanix/datacapture/core/source/FocusGestureStrategy;", "")]
		public static unsafe Evsanix.DataCapture.Core.Source.FocusGestureStrategy[] Values ()
		{
		    // Calls the Java values() method and copies its array into wrappers in declaration
		    // order, taking over the array's local reference.
		    return (Evsanix.DataCapture.Core.Source.FocusGestureStrategy[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/evsanix/datacapture/core/source/FocusGestureStrategy;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (Evsanix.DataCapture.Core.Source.FocusGestureStrategy));
		}

		/// <summary>
		/// Static and built once; the field and method keys above only resolve if they match this
		/// Java class's real signatures.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/source/FocusGestureStrategy", typeof (FocusGestureStrategy));
	}
}
