using System;
using System.Linq;
using Android.Runtime;
using Java.Interop;
using JI = Java.Interop;
namespace Evsanix.DataCapture.Core.Source {
	/// <summary>
	/// <para>State of the frame source.</para>
	/// </summary>
	/// <JavaInteropClass>com.evsanix.datacapture.core.source.FrameSourceState</JavaInteropClass>
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/source/FrameSourceState", DoNotGenerateAcw=true)]
	public sealed class FrameSourceState : global::Java.Lang.Enum {

		/// <summary>
		/// <para>The frame source's underlying video capture device and/or network connection is being initialized.</para>
		/// </summary>
		/// <CDInterface name='FrameSourceState.BOOTING_UP' />
		[global::Android.Runtime.Register ("BOOTING_UP")]
		public static Evsanix.DataCapture.Core.Source.FrameSourceState BootingUp {
			get {
				// Each access reads the Java constant afresh and wraps it. TransferLocalRef gives
				// the local reference to the wrapper, so repeated reads do not accumulate
				// references.
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.FrameSourceState> (_members.StaticFields.GetObjectValue ("BOOTING_UP.Lcom/evsanix/datacapture/core/source/FrameSourceState;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// <para>The frame source's underlying video capture device and/or network connection is being switched off
		/// with the intention to return to ON at a later point. See [Standby](c:Standby)</para>
		/// </summary>
		/// <CDInterface name='FrameSourceState.GOING_TO_SLEEP' />
		[global::Android.Runtime.Register ("GOING_TO_SLEEP")]
		public static Evsanix.DataCapture.Core.Source.FrameSourceState GoingToSleep {
			get {
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.FrameSourceState> (_members.StaticFields.GetObjectValue ("GOING_TO_SLEEP.Lcom/evsanix/datacapture/core/source/FrameSourceState;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// <para>The frame source's underlying video capture device and/or network connection is switched
		/// off and data capture has to be started before use.</para>
		/// </summary>
		/// <CDInterface name='FrameSourceState.OFF' />
		[global::Android.Runtime.Register ("OFF")]
		public static Evsanix.DataCapture.Core.Source.FrameSourceState Off {
			get {
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.FrameSourceState> (_members.StaticFields.GetObjectValue ("OFF.Lcom/evsanix/datacapture/core/source/FrameSourceState;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// <para>The frame source is on and started and observes frames.</para>
		/// </summary>
		/// <CDInterface name='FrameSourceState.ON' />
		[global::Android.Runtime.Register ("ON")]
		public static Evsanix.DataCapture.Core.Source.FrameSourceState On {
			get {
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.FrameSourceState> (_members.StaticFields.GetObjectValue ("ON.Lcom/evsanix/datacapture/core/source/FrameSourceState;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// <para>The frame source's underlying video capture device and/or network connection is being closed and
		/// all allocated resources are released.</para>
		/// </summary>
		/// <CDInterface name='FrameSourceState.SHUTTING_DOWN' />
		[global::Android.Runtime.Register ("SHUTTING_DOWN")]
		public static Evsanix.DataCapture.Core.Source.FrameSourceState ShuttingDown {
			get {
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.FrameSourceState> (_members.StaticFields.GetObjectValue ("SHUTTING_DOWN.Lcom/evsanix/datacapture/core/source/FrameSourceState;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// <para>The frame source's underlying video capture device and/or network connection is switched
		/// off but might wake up at any time. This state can be most easily reached by pausing the app.</para>
		/// </summary>
		/// <CDInterface name='FrameSourceState.STANDBY' />
		[global::Android.Runtime.Register ("STANDBY")]
		public static Evsanix.DataCapture.Core.Source.FrameSourceState Standby {
			get {
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.FrameSourceState> (_members.StaticFields.GetObjectValue ("STANDBY.Lcom/evsanix/datacapture/core/source/FrameSourceState;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// <para>The frame source's underlying video capture device and/or network connection is currently being initialized.</para>
		/// </summary>
		/// <CDInterface name='FrameSourceState.STARTING' />
		[global::Android.Runtime.Register ("STARTING")]
		public static Evsanix.DataCapture.Core.Source.FrameSourceState Starting {
			get {
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.FrameSourceState> (_members.StaticFields.GetObjectValue ("STARTING.Lcom/evsanix/datacapture/core/source/FrameSourceState;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// <para>The frame source's underlying video capture device and/or network connection is being reset
		/// and restarted.</para>
		/// </summary>
		/// <CDInterface name='FrameSourceState.STOPPING' />
		[global::Android.Runtime.Register ("STOPPING")]
		public static Evsanix.DataCapture.Core.Source.FrameSourceState Stopping {
			get {
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.FrameSourceState> (_members.StaticFields.GetObjectValue ("STOPPING.Lcom/evsanix/datacapture/core/source/FrameSourceState;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// <para>The frame source's underlying video capture device and/or network connection is
		/// being initialized after returning from [Standby](c:Standby).</para>
		/// </summary>
		/// <CDInterface name='FrameSourceState.WAKING_UP' />
		[global::Android.Runtime.Register ("WAKING_UP")]
		public static Evsanix.DataCapture.Core.Source.FrameSourceState WakingUp {
			get {
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.FrameSourceState> (_members.StaticFields.GetObjectValue ("WAKING_UP.Lcom/evsanix/datacapture/core/source/FrameSourceState;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Hides the inherited class_ref, returning the JNI class handle of FrameSourceState rather
		/// than that of Java.Lang.Enum.
		/// </summary>
		internal static new IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Gives the binding base the same member table used by all lookups in this type.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// The binding base resolves member lookups against this class handle.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			// The managed type paired with the Java class when the runtime decides how to wrap
			// references.
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when the runtime wraps a Java FrameSourceState that already exists. The ownership
		/// of the handle follows transfer.
		/// </summary>
		internal FrameSourceState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register ("valueOf", "(Ljava/lang/String;)Lcom/evsanix/datacapture/core/source/FrameSourceState;", "")]
		internal static unsafe Evsanix.DataCapture.Core.Source.FrameSourceState ValueOf (string name)
		{
			// The Java string for the name is a JNI local reference. It is released in the finally
			// block on both the success path and the exception path.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				// A single slot, matching the one String parameter of the Java valueOf signature.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/evsanix/datacapture/core/source/FrameSourceState;", __args);
				// The returned local reference is handed to the wrapper. A name that matches no
				// constant makes the Java call throw before this point.
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Core.Source.FrameSourceState> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		[Register ("values", "()[Lcom/evsanix/datacapture/core/source/FrameSourceState;", "")]
		internal static unsafe Evsanix.DataCapture.Core.Source.FrameSourceState[] Values ()
		{
		    // The Java values method returns an array reference, which GetArray converts into a
		    // managed array of wrappers. The signature must match the Java declaration exactly, or
		    // the lookup fails.
		    return (Evsanix.DataCapture.Core.Source.FrameSourceState[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/evsanix/datacapture/core/source/FrameSourceState;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (Evsanix.DataCapture.Core.Source.FrameSourceState));
		}

		/// <summary>
		/// Initialised once per type. Every constant, method and class-handle lookup in this file
		/// depends on the JNI class name it holds.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/source/FrameSourceState", typeof (FrameSourceState));
	}
}
