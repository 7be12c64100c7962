/*
 * Abstract managed counterpart of the Java NativeSymbologySettings class, so Java can call into
 * managed subclasses. For each abstract member, a static Get...Handler method lazily builds and
 * caches a delegate to a static n_ method. The third argument of each Register attribute names
 * that handler, which is how the Java method is tied to it. When Java calls the method, the n_
 * method finds the managed peer for the Java this-reference, converts the arguments, calls the
 * abstract member and converts the result back to a JNI value. The shared _members table supplies
 * the class reference and the constructor lookup.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeSymbologySettings']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/barcode/internal/module/capture/NativeSymbologySettings", DoNotGenerateAcw=true)]
	public abstract class NativeSymbologySettings : global::Java.Lang.Object {
		/// <summary>
		/// The Java class reference comes from _members. "new" hides the inherited member of the
		/// same name, so this type reports its own class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the table to the Java.Lang.Object base, which uses it for JNI calls made on this
		/// instance.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Both threshold values come from _members, so they always describe
		/// NativeSymbologySettings itself and never a subclass.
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
		/// Wraps an existing Java object instead of creating one. transfer decides whether this
		/// wrapper takes over the given reference.
		/// </summary>
		protected NativeSymbologySettings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{}

		/// <summary>
		/// Static table for the Java class, read by class_ref, the threshold members and the
		/// default constructor.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/barcode/internal/module/capture/NativeSymbologySettings", typeof (NativeSymbologySettings));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeSymbologySettings']/constructor[@name='NativeSymbologySettings' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe NativeSymbologySettings () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle is already set, a Java object already exists for this peer. Returning
			// early keeps a second Java object from being created and bound.
			if (Handle != IntPtr.Zero)
				return;

			// GetType() gives the runtime type, so a managed subclass gets a Java object of its
			// own registered class. SetHandle takes over the new local reference before any Java
			// constructor code runs.
			SetHandle (_members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null).Handle, JniHandleOwnership.TransferLocalRef);
			// The Java constructor runs only after the handle is bound, so callbacks made during
			// Java construction can already find this managed peer.
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

#pragma warning disable 0169, 0414
		/// <summary>
		/// Holds the getter's delegate. It is null until GetGetActiveSymbolCountsHandler first
		/// runs, and that instance is returned on every later request.
		/// </summary>
		static Delegate cb_getActiveSymbolCounts;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeSymbologySettings']/method[@name='getActiveSymbolCounts' and count(parameter)=0]"
		public abstract global::Java.Util.HashSet? ActiveSymbolCounts {
			// One abstract property backs the Java getter and setter pair, and each accessor's
			// Register attribute names its own handler method below.
			[global::Android.Runtime.Register ("getActiveSymbolCounts", "()Ljava/util/HashSet;", "GetGetActiveSymbolCountsHandler")] get;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeSymbologySettings']/method[@name='setActiveSymbolCounts' and count(parameter)=1 and parameter[1][@type='java.util.HashSet']]"
			[global::Android.Runtime.Register ("setActiveSymbolCounts", "(Ljava/util/HashSet;)V", "GetSetActiveSymbolCounts_Ljava_util_HashSet_Handler")] set;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate only on first use. JNINativeWrapper.CreateDelegate wraps
		/// n_GetActiveSymbolCounts so a managed exception is handled by the runtime instead of
		/// crossing into Java unhandled.
		/// </summary>
		static Delegate GetGetActiveSymbolCountsHandler ()
		{
			if (cb_getActiveSymbolCounts == null)
				cb_getActiveSymbolCounts = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetActiveSymbolCounts);
			return cb_getActiveSymbolCounts;
		}

		/// <summary>
		/// Java calls this for getActiveSymbolCounts. It borrows the this-reference with
		/// DoNotTransfer, reads the subclass's property and returns a new local reference, which
		/// Java then owns.
		/// </summary>
		static IntPtr n_GetActiveSymbolCounts (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.ActiveSymbolCounts);
		}
#pragma warning restore 0169

#pragma warning disable 0169, 0414
		static Delegate cb_setActiveSymbolCounts_Ljava_util_HashSet_;
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Setter handler. It gets its own cached delegate field because Java registers
		/// setActiveSymbolCounts as a separate method.
		/// </summary>
		static Delegate GetSetActiveSymbolCounts_Ljava_util_HashSet_Handler ()
		{
			if (cb_setActiveSymbolCounts_Ljava_util_HashSet_ == null)
				cb_setActiveSymbolCounts_Ljava_util_HashSet_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetActiveSymbolCounts_Ljava_util_HashSet_);
			return cb_setActiveSymbolCounts_Ljava_util_HashSet_;
		}

		/// <summary>
		/// Both incoming references belong to the Java caller. They are wrapped with DoNotTransfer
		/// and never deleted here, and the set is then assigned to the subclass's property.
		/// </summary>
		static void n_SetActiveSymbolCounts_Ljava_util_HashSet_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Util.HashSet p0 = global::Java.Lang.Object.GetObject<global::Java.Util.HashSet> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.ActiveSymbolCounts = p0;
		}
#pragma warning restore 0169

#pragma warning disable 0169, 0414
		/// <summary>
		/// The ChecksumBits delegates follow the same lazy, cached pattern as ActiveSymbolCounts,
		/// with one field for each Java method.
		/// </summary>
		static Delegate cb_getChecksumBits;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeSymbologySettings']/method[@name='getChecksumBits' and count(parameter)=0]"
		public abstract global::Java.Util.EnumSet? ChecksumBits {
			[global::Android.Runtime.Register ("getChecksumBits", "()Ljava/util/EnumSet;", "GetGetChecksumBitsHandler")] get;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeSymbologySettings']/method[@name='setChecksumBits' and count(parameter)=1 and parameter[1][@type='java.util.EnumSet']]"
			[global::Android.Runtime.Register ("setChecksumBits", "(Ljava/util/EnumSet;)V", "GetSetChecksumBits_Ljava_util_EnumSet_Handler")] set;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetGetChecksumBitsHandler ()
		{
			if (cb_getChecksumBits == null)
				cb_getChecksumBits = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetChecksumBits);
			return cb_getChecksumBits;
		}

		/// <summary>
		/// Returns the subclass's EnumSet to Java as a new local reference, while the managed
		/// wrapper stays with the subclass.
		/// </summary>
		static IntPtr n_GetChecksumBits (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.ChecksumBits);
		}
#pragma warning restore 0169

#pragma warning disable 0169, 0414
		static Delegate cb_setChecksumBits_Ljava_util_EnumSet_;
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetChecksumBits_Ljava_util_EnumSet_Handler ()
		{
			if (cb_setChecksumBits_Ljava_util_EnumSet_ == null)
				cb_setChecksumBits_Ljava_util_EnumSet_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetChecksumBits_Ljava_util_EnumSet_);
			return cb_setChecksumBits_Ljava_util_EnumSet_;
		}

		static void n_SetChecksumBits_Ljava_util_EnumSet_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The incoming EnumSet is looked up without taking ownership. If a managed wrapper for
			// that handle already exists, GetObject can return that same wrapper.
			global::Java.Util.EnumSet p0 = global::Java.Lang.Object.GetObject<global::Java.Util.EnumSet> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.ChecksumBits = p0;
		}
#pragma warning restore 0169

#pragma warning disable 0169, 0414
		/// <summary>
		/// Boolean members need no reference conversion, because the delegate types return or
		/// accept bool directly as the JNI boolean.
		/// </summary>
		static Delegate cb_isColorInvertedEnabled;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeSymbologySettings']/method[@name='isColorInvertedEnabled' and count(parameter)=0]"
		public abstract bool ColorInvertedEnabled {
			[global::Android.Runtime.Register ("isColorInvertedEnabled", "()Z", "GetIsColorInvertedEnabledHandler")] get;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeSymbologySettings']/method[@name='setColorInvertedEnabled' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[global::Android.Runtime.Register ("setColorInvertedEnabled", "(Z)V", "GetSetColorInvertedEnabled_ZHandler")] set;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Same first-use caching as the other handlers, but the delegate is a Func&lt;IntPtr,
		/// IntPtr, bool&gt;, so no handle is created for the result.
		/// </summary>
		static Delegate GetIsColorInvertedEnabledHandler ()
		{
			if (cb_isColorInvertedEnabled == null)
				cb_isColorInvertedEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsColorInvertedEnabled);
			return cb_isColorInvertedEnabled;
		}

		/// <summary>
		/// Passes the subclass's ColorInvertedEnabled value straight back to Java.
		/// </summary>
		static bool n_IsColorInvertedEnabled (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.ColorInvertedEnabled;
		}
#pragma warning restore 0169

#pragma warning disable 0169, 0414
		static Delegate cb_setColorInvertedEnabled_Z;
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetColorInvertedEnabled_ZHandler ()
		{
			if (cb_setColorInvertedEnabled_Z == null)
				cb_setColorInvertedEnabled_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetColorInvertedEnabled_Z);
			return cb_setColorInvertedEnabled_Z;
		}

		/// <summary>
		/// The bool from Java arrives by value and is assigned unchanged.
		/// </summary>
		static void n_SetColorInvertedEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.ColorInvertedEnabled = p0;
		}
#pragma warning restore 0169

#pragma warning disable 0169, 0414
		static Delegate cb_isEnabled;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeSymbologySettings']/method[@name='isEnabled' and count(parameter)=0]"
		public abstract bool Enabled {
			[global::Android.Runtime.Register ("isEnabled", "()Z", "GetIsEnabledHandler")] get;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeSymbologySettings']/method[@name='setEnabled' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[global::Android.Runtime.Register ("setEnabled", "(Z)V", "GetSetEnabled_ZHandler")] set;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Enabled has separate getter and setter delegate fields, because isEnabled and setEnabled
		/// are bound as two distinct Java methods.
		/// </summary>
		static Delegate GetIsEnabledHandler ()
		{
			if (cb_isEnabled == null)
				cb_isEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsEnabled);
			return cb_isEnabled;
		}

		static bool n_IsEnabled (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.Enabled;
		}
#pragma warning restore 0169

#pragma warning disable 0169, 0414
		static Delegate cb_setEnabled_Z;
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetSetEnabled_ZHandler ()
		{
			if (cb_setEnabled_Z == null)
				cb_setEnabled_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetEnabled_Z);
			return cb_setEnabled_Z;
		}

		static void n_SetEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Forwards the Java flag to the subclass's Enabled setter without any conversion.
			__this.Enabled = p0;
		}
#pragma warning restore 0169

#pragma warning disable 0169, 0414
		static Delegate cb_getEnabledExtensions;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeSymbologySettings']/method[@name='getEnabledExtensions' and count(parameter)=0]"
		public abstract global::Java.Util.HashSet? EnabledExtensions {
			// Only a getter is mapped for EnabledExtensions, so there is no setter handler or
			// delegate field. Single extensions change through SetExtensionEnabled below.
			[global::Android.Runtime.Register ("getEnabledExtensions", "()Ljava/util/HashSet;", "GetGetEnabledExtensionsHandler")] get;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetGetEnabledExtensionsHandler ()
		{
			if (cb_getEnabledExtensions == null)
				cb_getEnabledExtensions = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetEnabledExtensions);
			return cb_getEnabledExtensions;
		}

		/// <summary>
		/// Returns the subclass's extension set as a new local reference, and a null result reaches
		/// Java as a zero handle.
		/// </summary>
		static IntPtr n_GetEnabledExtensions (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.EnabledExtensions);
		}
#pragma warning restore 0169

#pragma warning disable 0169, 0414
		static Delegate cb_getSymbology;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeSymbologySettings']/method[@name='getSymbology' and count(parameter)=0]"
		public abstract global::Evsanix.DataCapture.Barcode.Data.Symbology? Symbology {
			// Symbology is read-only on this type: only getSymbology is bound, and the value comes
			// from the subclass.
			[global::Android.Runtime.Register ("getSymbology", "()Lcom/evsanix/datacapture/barcode/data/Symbology;", "GetGetSymbologyHandler")] get;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate GetGetSymbologyHandler ()
		{
			if (cb_getSymbology == null)
				cb_getSymbology = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSymbology);
			return cb_getSymbology;
		}

		/// <summary>
		/// Converts the subclass's Symbology wrapper to a local reference that Java receives as its
		/// return value.
		/// </summary>
		static IntPtr n_GetSymbology (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.Symbology);
		}
#pragma warning restore 0169

#pragma warning disable 0169, 0414
		/// <summary>
		/// Delegate field for isExtensionEnabled. The abstract method it serves is declared just
		/// below.
		/// </summary>
		static Delegate cb_isExtensionEnabled_Ljava_lang_String_;
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeSymbologySettings']/method[@name='isExtensionEnabled' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("isExtensionEnabled", "(Ljava/lang/String;)Z", "GetIsExtensionEnabled_Ljava_lang_String_Handler")]
		public abstract bool IsExtensionEnabled (string? p0);

#pragma warning disable 0169
		static Delegate GetIsExtensionEnabled_Ljava_lang_String_Handler ()
		{
			if (cb_isExtensionEnabled_Ljava_lang_String_ == null)
				cb_isExtensionEnabled_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IsExtensionEnabled_Ljava_lang_String_);
			return cb_isExtensionEnabled_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the Java string argument into a managed string without taking its reference. The
		/// subclass's answer goes back as the JNI boolean.
		/// </summary>
		static bool n_IsExtensionEnabled_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// GetString leaves the Java reference to the caller, and a zero handle gives a null
			// string.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			bool __ret = __this.IsExtensionEnabled (p0);
			return __ret;
		}
#pragma warning restore 0169

#pragma warning disable 0169, 0414
		static Delegate cb_setExtensionEnabled_Ljava_lang_String_Z;
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeSymbologySettings']/method[@name='setExtensionEnabled' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='boolean']]"
		[global::Android.Runtime.Register ("setExtensionEnabled", "(Ljava/lang/String;Z)V", "GetSetExtensionEnabled_Ljava_lang_String_ZHandler")]
		public abstract void SetExtensionEnabled (string? p0, bool p1);

#pragma warning disable 0169
		/// <summary>
		/// Same lazy caching, but the delegate has four parameters: the JNI environment, this, the
		/// string handle and the bool.
		/// </summary>
		static Delegate GetSetExtensionEnabled_Ljava_lang_String_ZHandler ()
		{
			if (cb_setExtensionEnabled_Ljava_lang_String_Z == null)
				cb_setExtensionEnabled_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, bool>) n_SetExtensionEnabled_Ljava_lang_String_Z);
			return cb_setExtensionEnabled_Ljava_lang_String_Z;
		}

		/// <summary>
		/// The string is converted as in isExtensionEnabled, and the bool passes through unchanged,
		/// both in the Java signature's order.
		/// </summary>
		static void n_SetExtensionEnabled_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.SetExtensionEnabled (p0, p1);
		}
#pragma warning restore 0169

#pragma warning disable 0169, 0414
		/// <summary>
		/// Delegate field for toJson, filled on first request by GetToJsonHandler.
		/// </summary>
		static Delegate cb_toJson;
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.internal.module.capture']/class[@name='NativeSymbologySettings']/method[@name='toJson' and count(parameter)=0]"
		[global::Android.Runtime.Register ("toJson", "()Ljava/lang/String;", "GetToJsonHandler")]
		public abstract string? ToJson ();

#pragma warning disable 0169
		static Delegate GetToJsonHandler ()
		{
			if (cb_toJson == null)
				cb_toJson = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ToJson);
			return cb_toJson;
		}

		/// <summary>
		/// How the settings are serialized is left entirely to the subclass's ToJson.
		/// </summary>
		static IntPtr n_ToJson (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Barcode.Internal.Module.Capture.NativeSymbologySettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// NewString copies the managed result into a new Java string that Java receives and
			// owns, and a null result becomes a zero handle, which Java sees as null.
			return JNIEnv.NewString (__this.ToJson ());
		}
#pragma warning restore 0169

	}
}
