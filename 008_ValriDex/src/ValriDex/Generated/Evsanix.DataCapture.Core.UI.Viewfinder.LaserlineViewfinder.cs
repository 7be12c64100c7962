/*
 * Binds a Java laserline viewfinder object to a managed class so its colours, style and width can
 * be read and set from C#. The constructors create the Java object in three steps through the peer
 * members, starting creation, binding the returned handle, then finishing it, and they skip
 * creation if a handle is already attached. Callers outside the assembly get instances only
 * through the two static Create methods. Each property accessor and method call is dispatched by
 * an id string of the form "javaName.signature". Object results are wrapped with TransferLocalRef,
 * so the wrapper owns the returned reference.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.UI.Viewfinder {
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/ui/viewfinder/LaserlineViewfinder", DoNotGenerateAcw=true)]
	public sealed class LaserlineViewfinder : global::Java.Lang.Object, global::Evsanix.DataCapture.Core.UI.Viewfinder.IViewfinder {
		/// <summary>
		/// Peer metadata for the Java class; both class_ref and ThresholdClass read the same static
		/// class handle from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/ui/viewfinder/LaserlineViewfinder", typeof (LaserlineViewfinder));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object as it is, with no instance check, unlike the interface
		/// invokers.
		/// </summary>
		internal LaserlineViewfinder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// The base is given a zero handle. If Handle is already set when the body runs, the object
		/// already has a Java peer and no second one is created.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		internal unsafe LaserlineViewfinder () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				// The order matters: StartCreateInstance makes the Java object, SetHandle binds it
				// to this peer and takes over the local reference, and only then does
				// FinishCreateInstance complete construction for the bound peer.
				var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		/// <summary>
		/// Builds the viewfinder around an existing native implementation object; a null impl is
		/// passed as Java null.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeLaserlineViewfinder;)V", "")]
		internal unsafe LaserlineViewfinder (Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Viewfinder.NativeLaserlineViewfinder impl) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((impl == null) ? IntPtr.Zero : ((global::Java.Lang.Object) impl).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeLaserlineViewfinder;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeLaserlineViewfinder;)V", this, __args);
			} finally {
				// Keeps impl reachable until the JNI call has used its handle, so it cannot be
				// collected mid-call.
				global::System.GC.KeepAlive (impl);
			}
		}

		/// <summary>
		/// Same creation sequence as the default constructor, with the style handle as the only
		/// argument.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Lcom/evsanix/datacapture/core/ui/viewfinder/LaserlineViewfinderStyle;)V", "")]
		internal unsafe LaserlineViewfinder (global::Evsanix.DataCapture.Core.UI.Viewfinder.LaserlineViewfinderStyle style) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((style == null) ? IntPtr.Zero : ((global::Java.Lang.Object) style).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/evsanix/datacapture/core/ui/viewfinder/LaserlineViewfinderStyle;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/evsanix/datacapture/core/ui/viewfinder/LaserlineViewfinderStyle;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (style);
			}
		}

		/// <summary>
		/// Public factory for the constructor with no arguments.
		/// </summary>
		public static global::Evsanix.DataCapture.Core.UI.Viewfinder.LaserlineViewfinder Create ()
		{
			return new global::Evsanix.DataCapture.Core.UI.Viewfinder.LaserlineViewfinder ();
		}

		/// <summary>
		/// Public factory that passes the chosen style to the Java constructor.
		/// </summary>
		public static global::Evsanix.DataCapture.Core.UI.Viewfinder.LaserlineViewfinder Create (global::Evsanix.DataCapture.Core.UI.Viewfinder.LaserlineViewfinderStyle style)
		{
			return new global::Evsanix.DataCapture.Core.UI.Viewfinder.LaserlineViewfinder (style);
		}

		/// <summary>
		/// A colour held as a Java int, passed and returned unchanged. InvokeAbstractInt32Method
		/// dispatches virtually on the Java object.
		/// </summary>
		public unsafe int DisabledColor {
			[global::Android.Runtime.Register ("getDisabledColor", "()I", "")]
			get {
				const string __id = "getDisabledColor.()I";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [0];
					var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, __args);
					return __rm;
				} finally {
				}
			}
			[global::Android.Runtime.Register ("setDisabledColor", "(I)V", "")]
			set {
				const string __id = "setDisabledColor.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Same int marshalling as DisabledColor, for the getEnabledColor and setEnabledColor pair.
		/// </summary>
		public unsafe int EnabledColor {
			[global::Android.Runtime.Register ("getEnabledColor", "()I", "")]
			get {
				const string __id = "getEnabledColor.()I";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [0];
					var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, __args);
					return __rm;
				} finally {
				}
			}
			[global::Android.Runtime.Register ("setEnabledColor", "(I)V", "")]
			set {
				const string __id = "setEnabledColor.(I)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Read-only: there is only a getter. The returned wrapper takes ownership of the local
		/// reference.
		/// </summary>
		public unsafe global::Evsanix.DataCapture.Core.UI.Viewfinder.LaserlineViewfinderStyle Style {
			[global::Android.Runtime.Register ("getStyle", "()Lcom/evsanix/datacapture/core/ui/viewfinder/LaserlineViewfinderStyle;", "")]
			get {
				const string __id = "getStyle.()Lcom/evsanix/datacapture/core/ui/viewfinder/LaserlineViewfinderStyle;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [0];
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.UI.Viewfinder.LaserlineViewfinderStyle> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Width is a FloatWithUnit object rather than a primitive. The setter sends null as Java
		/// null and keeps the value alive until the call returns.
		/// </summary>
		public unsafe global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit Width {
			[global::Android.Runtime.Register ("getWidth", "()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;", "")]
			get {
				const string __id = "getWidth.()Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [0];
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[global::Android.Runtime.Register ("setWidth", "(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;)V", "")]
			set {
				const string __id = "setWidth.(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
				} finally {
					global::System.GC.KeepAlive (value);
				}
			}
		}

		/// <summary>
		/// Internal accessor for the laserline-specific native implementation, wrapped with
		/// ownership of the returned reference.
		/// </summary>
		[global::Android.Runtime.Register ("_impl", "()Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeLaserlineViewfinder;", "")]
		internal unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Viewfinder.NativeLaserlineViewfinder _impl ()
		{
			const string __id = "_impl.()Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeLaserlineViewfinder;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [0];
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Viewfinder.NativeLaserlineViewfinder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Public accessor for the implementation through the general NativeViewfinder type, using
		/// the same call-and-wrap pattern as _impl.
		/// </summary>
		[global::Android.Runtime.Register ("_viewfinderImpl", "()Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeViewfinder;", "")]
		public unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Viewfinder.NativeViewfinder _viewfinderImpl ()
		{
			const string __id = "_viewfinderImpl.()Lcom/evsanix/datacapture/core/internal/sdk/ui/viewfinder/NativeViewfinder;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [0];
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.UI.Viewfinder.NativeViewfinder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

	}
}
