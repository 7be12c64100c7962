/*
 * Lets managed code call Java objects that implement the zoom gesture and zoom gesture listener
 * interfaces, and lets Java calls reach managed implementations of them. Each invoker checks that
 * its handle is an instance of the Java type, keeps a global reference to the object's runtime
 * class while it lives, and looks up each Java method ID lazily against that class. Managed calls
 * turn listener or gesture arguments into raw handles, with null sent as a zero handle, and invoke
 * the method through JNI. The static n_ methods handle the other direction: they wrap the incoming
 * raw handles as managed peers without taking ownership and forward the call to the interface
 * method, and each Get…Handler builds its delegate once and caches it.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.UI.Gesture {
	/// <summary>
	/// Wraps a Java object of the ZoomGesture type so it can be used through IZoomGesture, calling
	/// the Java methods by cached method ID.
	/// </summary>
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/ui/gesture/ZoomGesture", DoNotGenerateAcw=true)]
	internal class IZoomGestureInvoker : global::Java.Lang.Object, global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture {
		/// <summary>
		/// Peer metadata keyed by the Java interface name; java_class_ref reads the interface's
		/// class handle from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/ui/gesture/ZoomGesture", typeof (IZoomGestureInvoker));

		/// <summary>
		/// This is the static interface class, used only by Validate; per-instance calls use
		/// class_ref, the object's concrete runtime class.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns the instance's own runtime class, not the interface class in java_class_ref.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference owned by this instance: created in the constructor and deleted and
		/// zeroed in Dispose. Every method ID in this class is looked up against it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns a managed peer for a raw handle, and the transfer argument decides whether the
		/// caller's JNI reference is taken over.
		/// </summary>
		public static global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture> (handle, transfer);
		}

		/// <summary>
		/// Runs as the argument to the base constructor, so a handle of the wrong Java class throws
		/// InvalidCastException before the base object takes the handle. The message names the
		/// object's actual class and the expected ZoomGesture type.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.evsanix.datacapture.core.ui.gesture.ZoomGesture"));
			return handle;
		}

		/// <summary>
		/// The class reference is deleted only when it is non-zero and is then zeroed, so a second
		/// Dispose does not delete it twice. The base call then releases the object handle itself.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// GetObjectClass gives back a local reference, which is only valid in the current JNI
		/// frame. It is promoted to a global reference for the lifetime of the invoker, and the
		/// local one is deleted so it does not take up a slot in the local reference table.
		/// </summary>
		public IZoomGestureInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached marshalling delegate for Java-to-managed addListener calls, built on first
		/// request.
		/// </summary>
		static Delegate cb_addListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate only when the cache is empty and returns the same instance
		/// afterwards. The _JniMarshal_PPL_V shape matches (env, this, one object argument)
		/// returning void.
		/// </summary>
		static Delegate GetAddListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_Handler ()
		{
			if (cb_addListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_ == null)
				cb_addListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_AddListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_);
			return cb_addListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_;
		}

		/// <summary>
		/// Entry point when Java calls addListener on a managed implementation. Both handles are
		/// borrowed references for the call, so DoNotTransfer wraps them without taking ownership.
		/// </summary>
		static void n_AddListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture __this = global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListener listener = global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.AddListener (listener);
		}
#pragma warning restore 0169

		/// <summary>
		/// A zero value means the ID has not yet been looked up for this instance.
		/// </summary>
		IntPtr id_addListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_;
		/// <summary>
		/// Looks up addListener with a signature taking one ZoomGestureListener and returning void,
		/// then calls it with one argument.
		/// </summary>
		public unsafe void AddListener (global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListener listener)
		{
			if (id_addListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_ == IntPtr.Zero)
				id_addListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_ = JNIEnv.GetMethodID (class_ref, "addListener", "(Lcom/evsanix/datacapture/core/ui/gesture/ZoomGestureListener;)V");
			JValue* __args = stackalloc JValue [1];
			// A null listener becomes a zero handle, which is Java null. For anything else the
			// cast to Java.Lang.Object throws InvalidCastException if the implementing type does
			// not derive from it.
			__args [0] = new JValue (listener == null ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_addListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_, __args);
		}

		static Delegate cb_removeListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_;
#pragma warning disable 0169
		static Delegate GetRemoveListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_Handler ()
		{
			if (cb_removeListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_ == null)
				cb_removeListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_RemoveListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_);
			return cb_removeListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_;
		}

		/// <summary>
		/// Same path as n_AddListener, forwarding to RemoveListener.
		/// </summary>
		static void n_RemoveListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture __this = global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListener listener = global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.RemoveListener (listener);
		}
#pragma warning restore 0169

		IntPtr id_removeListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_;
		/// <summary>
		/// Mirrors AddListener, with the same null and cast rules, but targets removeListener.
		/// </summary>
		public unsafe void RemoveListener (global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListener listener)
		{
			if (id_removeListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_ == IntPtr.Zero)
				id_removeListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_ = JNIEnv.GetMethodID (class_ref, "removeListener", "(Lcom/evsanix/datacapture/core/ui/gesture/ZoomGestureListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (listener == null ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_removeListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_, __args);
		}

		static Delegate cb_toJson;
#pragma warning disable 0169
		/// <summary>
		/// The _JniMarshal_PP_L shape takes no arguments beyond env and this, and returns an object
		/// reference.
		/// </summary>
		static Delegate GetToJsonHandler ()
		{
			if (cb_toJson == null)
				cb_toJson = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_ToJson);
			return cb_toJson;
		}

		/// <summary>
		/// The managed string result is copied into a new Java string, and that reference is
		/// returned to the Java caller.
		/// </summary>
		static IntPtr n_ToJson (IntPtr jnienv, IntPtr native__this)
		{
			global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture __this = global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ToJson ());
		}
#pragma warning restore 0169

		IntPtr id_toJson;
		/// <summary>
		/// The result reference from CallObjectMethod is handed to GetString with TransferLocalRef,
		/// so it is released after conversion to a managed string.
		/// </summary>
		public unsafe string ToJson ()
		{
			if (id_toJson == IntPtr.Zero)
				id_toJson = JNIEnv.GetMethodID (class_ref, "toJson", "()Ljava/lang/String;");
			return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_toJson), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_triggerZoomIn;
#pragma warning disable 0169
		static Delegate GetTriggerZoomInHandler ()
		{
			if (cb_triggerZoomIn == null)
				cb_triggerZoomIn = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_TriggerZoomIn);
			return cb_triggerZoomIn;
		}

		/// <summary>
		/// Java-to-managed path for triggerZoomIn; it has no arguments to unwrap.
		/// </summary>
		static void n_TriggerZoomIn (IntPtr jnienv, IntPtr native__this)
		{
			global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture __this = global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.TriggerZoomIn ();
		}
#pragma warning restore 0169

		IntPtr id_triggerZoomIn;
		/// <summary>
		/// Calls triggerZoomIn with signature ()V. Since there are no arguments, no argument array
		/// is built.
		/// </summary>
		public unsafe void TriggerZoomIn ()
		{
			if (id_triggerZoomIn == IntPtr.Zero)
				id_triggerZoomIn = JNIEnv.GetMethodID (class_ref, "triggerZoomIn", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_triggerZoomIn);
		}

		static Delegate cb_triggerZoomOut;
#pragma warning disable 0169
		static Delegate GetTriggerZoomOutHandler ()
		{
			if (cb_triggerZoomOut == null)
				cb_triggerZoomOut = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_TriggerZoomOut);
			return cb_triggerZoomOut;
		}

		/// <summary>
		/// Java-to-managed path for triggerZoomOut, same as n_TriggerZoomIn.
		/// </summary>
		static void n_TriggerZoomOut (IntPtr jnienv, IntPtr native__this)
		{
			global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture __this = global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.TriggerZoomOut ();
		}
#pragma warning restore 0169

		IntPtr id_triggerZoomOut;
		/// <summary>
		/// Same as TriggerZoomIn, targeting triggerZoomOut.
		/// </summary>
		public unsafe void TriggerZoomOut ()
		{
			if (id_triggerZoomOut == IntPtr.Zero)
				id_triggerZoomOut = JNIEnv.GetMethodID (class_ref, "triggerZoomOut", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_triggerZoomOut);
		}
	}

	/// <summary>
	/// Wraps a Java ZoomGestureListener for managed callers. Its lifecycle is the same as
	/// IZoomGestureInvoker: validate, hold the class as a global reference, look up IDs lazily.
	/// </summary>
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/ui/gesture/ZoomGestureListener", DoNotGenerateAcw=true)]
	internal class IZoomGestureListenerInvoker : global::Java.Lang.Object, global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListener {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/ui/gesture/ZoomGestureListener", typeof (IZoomGestureListenerInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference to the listener's runtime class, created in the constructor and deleted
		/// in Dispose.
		/// </summary>
		IntPtr class_ref;

		public static global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListener GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListener> (handle, transfer);
		}

		/// <summary>
		/// Rejects handles that are not ZoomGestureListener instances before the base constructor
		/// keeps them.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.evsanix.datacapture.core.ui.gesture.ZoomGestureListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Holds the runtime class as a global reference and frees the temporary local reference.
		/// </summary>
		public IZoomGestureListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_onZoomInGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_;
#pragma warning disable 0169
		static Delegate GetOnZoomInGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_Handler ()
		{
			if (cb_onZoomInGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_ == null)
				cb_onZoomInGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnZoomInGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_);
			return cb_onZoomInGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_;
		}

		/// <summary>
		/// Java is notifying a managed listener. The gesture handle is wrapped as IZoomGesture,
		/// which can resolve to an IZoomGestureInvoker peer, and is borrowed rather than owned.
		/// </summary>
		static void n_OnZoomInGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zoomGesture)
		{
			global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListener __this = global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture zoomGesture = global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture> (native_zoomGesture, JniHandleOwnership.DoNotTransfer);
			__this.OnZoomInGesture (zoomGesture);
		}
#pragma warning restore 0169

		IntPtr id_onZoomInGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_;
		/// <summary>
		/// Passes the gesture to the Java listener's onZoomInGesture; a null gesture is sent as
		/// Java null.
		/// </summary>
		public unsafe void OnZoomInGesture (global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture zoomGesture)
		{
			if (id_onZoomInGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_ == IntPtr.Zero)
				id_onZoomInGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_ = JNIEnv.GetMethodID (class_ref, "onZoomInGesture", "(Lcom/evsanix/datacapture/core/ui/gesture/ZoomGesture;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (zoomGesture == null ? IntPtr.Zero : ((global::Java.Lang.Object) zoomGesture).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_onZoomInGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_, __args);
		}

		static Delegate cb_onZoomOutGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_;
#pragma warning disable 0169
		static Delegate GetOnZoomOutGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_Handler ()
		{
			if (cb_onZoomOutGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_ == null)
				cb_onZoomOutGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnZoomOutGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_);
			return cb_onZoomOutGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_;
		}

		/// <summary>
		/// Same as the zoom-in path, forwarding to OnZoomOutGesture.
		/// </summary>
		static void n_OnZoomOutGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zoomGesture)
		{
			global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListener __this = global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture zoomGesture = global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture> (native_zoomGesture, JniHandleOwnership.DoNotTransfer);
			__this.OnZoomOutGesture (zoomGesture);
		}
#pragma warning restore 0169

		IntPtr id_onZoomOutGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_;
		/// <summary>
		/// Same as OnZoomInGesture, targeting onZoomOutGesture.
		/// </summary>
		public unsafe void OnZoomOutGesture (global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture zoomGesture)
		{
			if (id_onZoomOutGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_ == IntPtr.Zero)
				id_onZoomOutGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_ = JNIEnv.GetMethodID (class_ref, "onZoomOutGesture", "(Lcom/evsanix/datacapture/core/ui/gesture/ZoomGesture;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (zoomGesture == null ? IntPtr.Zero : ((global::Java.Lang.Object) zoomGesture).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_onZoomOutGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_, __args);
		}
	}

}
