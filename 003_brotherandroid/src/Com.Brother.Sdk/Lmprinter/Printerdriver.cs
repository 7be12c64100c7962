/*
 * Wraps a Java printer-driver object so .NET code can read the printer status, cancel printing,
 * close the channel, and send images, PDF files, PRN files or raw bytes; most calls return the
 * Java result object wrapped for managed use. Every public member forwards through the shared
 * static _members table, which finds the Java method by its name-and-signature string and invokes
 * it virtually on this instance's Java reference. Arguments are first turned into JNI values.
 * Objects pass their handle or null, while strings and arrays become temporary Java copies that
 * are freed after the call, and non-null arrays are copied back. Each member also has a lazily
 * built static delegate and a static n_ callback, named in its Register attribute, through which
 * Java calls reach a managed override of that member.
 */
using Android.Graphics;
using Com.Brother.Sdk.Lmprinter.Setting;
using System;

namespace Com.Brother.Sdk.Lmprinter;

/// <summary>
/// The Register attribute ties this managed type to the Java class name used in every signature
/// below. DoNotGenerateAcw = true tells the build not to emit a Java callable wrapper for this
/// type, because the Java class it names already exists.
/// </summary>
[Android.Runtime.Register("com/brother/sdk/lmprinter/PrinterDriver", DoNotGenerateAcw = true)]
public class PrinterDriver : Java.Lang.Object
{
    /// <summary>
    /// Returns the JNI class handle held by _members. ThresholdClass below returns the same handle,
    /// so both always refer to one Java class.
    /// </summary>
    internal static new nint class_ref
    {
        get
        {
            return _members.JniPeerType.PeerReference.Handle;
        }
    }

    /// <summary>
    /// Gives the Java.Lang.Object base class the same static members table this class uses, so
    /// base-class operations resolve methods against this Java class rather than a parent one.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public override Java.Interop.JniPeerMembers JniPeerMembers
    {
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        get
        {
            return _members;
        }
    }

    /// <summary>
    /// Reports this wrapper's Java class handle to the Java.Lang.Object base class; it must agree
    /// with the class name registered in _members.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    protected override nint ThresholdClass
    {
        get
        {
            return _members.JniPeerType.PeerReference.Handle;
        }
    }

    /// <summary>
    /// Reports the managed type that _members was built for. That type is PrinterDriver itself,
    /// matching the typeof given in the _members initializer.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    protected override global::System.Type ThresholdType
    {
        get
        {
            return _members.ManagedPeerType;
        }
    }

    /// <summary>
    /// Wraps an existing Java reference; transfer says whether the new wrapper takes over that
    /// reference or leaves it with the caller. No other constructor is declared, so instances come
    /// from existing Java objects rather than from a new Java allocation.
    /// </summary>
    protected PrinterDriver(nint javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    /// <summary>
    /// Static cache for the getPrinterStatus callback delegate, shared by every instance. It stays
    /// null until the handler below is first asked for it.
    /// </summary>
    static Delegate cb_getPrinterStatus;
#pragma warning disable 0169
    /// <summary>
    /// The runtime finds this method by the name given in the getter's Register attribute. It
    /// builds the delegate around n_GetPrinterStatus on first request and hands back the cached one
    /// afterwards.
    /// </summary>
    static Delegate GetGetPrinterStatusHandler()
    {
        if (cb_getPrinterStatus == null)
            cb_getPrinterStatus = Android.Runtime.JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetPrinterStatus);
        return cb_getPrinterStatus;
    }

    /// <summary>
    /// Entry point for calls coming from Java. It finds the managed peer for native__this without
    /// taking ownership, so the Java caller keeps its reference. It then reads the virtual
    /// PrinterStatus, so a managed override runs, and returns the result as a new local JNI handle.
    /// </summary>
    static nint n_GetPrinterStatus(nint jnienv, nint native__this)
    {
        return Android.Runtime.JNIEnv.ToLocalJniHandle(Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.PrinterDriver>(jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer)!.PrinterStatus);
    }
#pragma warning restore 0169

	public unsafe virtual global::Com.Brother.Sdk.Lmprinter.GetStatusResult PrinterStatus
	{
		// The descriptor says getPrinterStatus takes no arguments and returns a GetStatusResult;
		// the third argument names the handler method above.
		[Android.Runtime.Register ("getPrinterStatus", "()Lcom/brother/sdk/lmprinter/GetStatusResult;", "GetGetPrinterStatusHandler")]
		get {
			// There are no parameters, so null is passed as the argument pointer. The string key
			// joins the Java method name and JNI signature, and _members uses it to look up and
			// cache the method ID.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getPrinterStatus.()Lcom/brother/sdk/lmprinter/GetStatusResult;", this, null);
			// TransferLocalRef hands the local reference returned by the call to the new wrapper,
			// so it is not leaked. The trailing ! only silences the nullable warning; it adds no
			// runtime check.
			return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.GetStatusResult> (__rm.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef)!;
		}
	}

    /// <summary>
    /// Cached delegate for the cancelPrinting callback, filled lazily by the handler below.
    /// </summary>
    static Delegate cb_cancelPrinting;
#pragma warning disable 0169
    static Delegate GetCancelPrintingHandler()
    {
        // The cache is filled on the first request and returned unchanged on later ones.
        if (cb_cancelPrinting == null)
            cb_cancelPrinting = Android.Runtime.JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V)n_CancelPrinting);
        return cb_cancelPrinting;
    }

    /// <summary>
    /// Resolves the managed peer of the Java object and calls its virtual CancelPrinting, so a
    /// managed override runs when Java invokes the method.
    /// </summary>
    static void n_CancelPrinting(nint jnienv, nint native__this)
    {
        Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.PrinterDriver>(jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer)!.CancelPrinting();
    }
#pragma warning restore 0169

	[Android.Runtime.Register ("cancelPrinting", "()V", "GetCancelPrintingHandler")]
	public unsafe virtual void CancelPrinting ()
	{
		// A void call with no arguments, so there is no argument array to build and no result to
		// wrap or release.
		_members.InstanceMethods.InvokeVirtualVoidMethod ("cancelPrinting.()V", this, null);
	}

    /// <summary>
    /// Cached delegate for the closeChannel callback, built on first request by
    /// GetCloseChannelHandler.
    /// </summary>
    static Delegate cb_closeChannel;
#pragma warning disable 0169
    static Delegate GetCloseChannelHandler()
    {
        if (cb_closeChannel == null)
            cb_closeChannel = Android.Runtime.JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V)n_CloseChannel);
        return cb_closeChannel;
    }

    /// <summary>
    /// Routes a Java call of closeChannel to the virtual CloseChannel on the resolved managed peer.
    /// </summary>
    static void n_CloseChannel(nint jnienv, nint native__this)
    {
        Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.PrinterDriver>(jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer)!.CloseChannel();
    }
#pragma warning restore 0169

	[Android.Runtime.Register ("closeChannel", "()V", "GetCloseChannelHandler")]
	public unsafe virtual void CloseChannel ()
	{
		// Same pattern as CancelPrinting: a no-argument void method invoked virtually on this Java
		// reference.
		_members.InstanceMethods.InvokeVirtualVoidMethod ("closeChannel.()V", this, null);
	}

    /// <summary>
    /// The long field name carries the JNI parameter types, which keeps the three printImage
    /// overloads, Bitmap, String and String[], apart.
    /// </summary>
    static Delegate cb_printImage_Landroid_graphics_Bitmap_Lcom_brother_sdk_lmprinter_setting_PrintSettings_;
#pragma warning disable 0169
    static Delegate GetPrintImage_Landroid_graphics_Bitmap_Lcom_brother_sdk_lmprinter_setting_PrintSettings_Handler()
    {
        if (cb_printImage_Landroid_graphics_Bitmap_Lcom_brother_sdk_lmprinter_setting_PrintSettings_ == null)
            cb_printImage_Landroid_graphics_Bitmap_Lcom_brother_sdk_lmprinter_setting_PrintSettings_ = Android.Runtime.JNINativeWrapper.CreateDelegate((_JniMarshal_PPLL_L)n_PrintImage_Landroid_graphics_Bitmap_Lcom_brother_sdk_lmprinter_setting_PrintSettings_);
        return cb_printImage_Landroid_graphics_Bitmap_Lcom_brother_sdk_lmprinter_setting_PrintSettings_;
    }

    /// <summary>
    /// Wraps the bitmap and settings handles without taking ownership of them and calls the Bitmap
    /// overload. The result is returned to Java as a fresh local handle.
    /// </summary>
    static nint n_PrintImage_Landroid_graphics_Bitmap_Lcom_brother_sdk_lmprinter_setting_PrintSettings_(nint jnienv, nint native__this, nint native_bitmap, nint native_printSettings)
    {
        var __this = Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.PrinterDriver>(jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        var bitmap = Java.Lang.Object.GetObject<Android.Graphics.Bitmap>(native_bitmap, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        var printSettings = Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.Setting.IPrintSettings>(native_printSettings, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        var __ret = __this.PrintImage(bitmap, printSettings);
        return Android.Runtime.JNIEnv.ToLocalJniHandle(__ret);
    }
#pragma warning restore 0169

	/// <summary>
	/// The descriptor's parameter list, a Bitmap and a PrintSettings, is what selects this Java
	/// overload when several Java methods share the name printImage.
	/// </summary>
	[Android.Runtime.Register ("printImage", "(Landroid/graphics/Bitmap;Lcom/brother/sdk/lmprinter/setting/PrintSettings;)Lcom/brother/sdk/lmprinter/PrintError;", "GetPrintImage_Landroid_graphics_Bitmap_Lcom_brother_sdk_lmprinter_setting_PrintSettings_Handler")]
	public unsafe virtual global::Com.Brother.Sdk.Lmprinter.PrintError? PrintImage (global::Android.Graphics.Bitmap? bitmap, global::Com.Brother.Sdk.Lmprinter.Setting.IPrintSettings? printSettings)
	{
		try {
			// Two argument slots on the stack, in the order the descriptor lists them; they hold
			// raw handles and are only valid during this call.
			var __args = stackalloc Java.Interop.JniArgumentValue [2];
			// A null bitmap is sent as IntPtr.Zero, which Java receives as null; otherwise the
			// wrapper's handle is passed.
			__args [0] = new Java.Interop.JniArgumentValue ((bitmap == null) ? IntPtr.Zero : ((global::Java.Lang.Object) bitmap).Handle);
			// printSettings is typed as an interface, so it is cast to Java.Lang.Object to reach
			// its handle. An implementation that does not derive from Java.Lang.Object throws
			// InvalidCastException here, before Java is called.
			__args [1] = new Java.Interop.JniArgumentValue ((printSettings == null) ? IntPtr.Zero : ((global::Java.Lang.Object) printSettings).Handle);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("printImage.(Landroid/graphics/Bitmap;Lcom/brother/sdk/lmprinter/setting/PrintSettings;)Lcom/brother/sdk/lmprinter/PrintError;", this, __args);
			// Unlike PrinterStatus, the result here is nullable: a null Java return gives a null
			// wrapper.
			return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrintError> (__rm.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
		} finally {
			// The JNI call sees only raw handles. Without these calls the managed wrappers could
			// be collected, and their Java references released, while the Java method still runs.
			global::System.GC.KeepAlive (bitmap);
			global::System.GC.KeepAlive (printSettings);
		}
	}

    static Delegate cb_printImage_Ljava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_;
#pragma warning disable 0169
    static Delegate GetPrintImage_Ljava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_Handler()
    {
        if (cb_printImage_Ljava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_ == null)
            cb_printImage_Ljava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_ = Android.Runtime.JNINativeWrapper.CreateDelegate((_JniMarshal_PPLL_L)n_PrintImage_Ljava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_);
        return cb_printImage_Ljava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_;
    }

    /// <summary>
    /// GetString copies the Java string into a .NET string; DoNotTransfer leaves the caller's
    /// reference in place.
    /// </summary>
    static nint n_PrintImage_Ljava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_(nint jnienv, nint native__this, nint native_path, nint native_printSettings)
    {
        var __this = Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.PrinterDriver>(jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        var path = Android.Runtime.JNIEnv.GetString(native_path, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        var printSettings = Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.Setting.IPrintSettings>(native_printSettings, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        var __ret = __this.PrintImage(path, printSettings);
        return Android.Runtime.JNIEnv.ToLocalJniHandle(__ret);
    }
#pragma warning restore 0169

	[Android.Runtime.Register ("printImage", "(Ljava/lang/String;Lcom/brother/sdk/lmprinter/setting/PrintSettings;)Lcom/brother/sdk/lmprinter/PrintError;", "GetPrintImage_Ljava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_Handler")]
	public unsafe virtual global::Com.Brother.Sdk.Lmprinter.PrintError? PrintImage (string? path, global::Com.Brother.Sdk.Lmprinter.Setting.IPrintSettings? printSettings)
	{
		// NewString makes a Java copy of path held by a local reference. It is created before the
		// try, so the finally only runs once there is a reference to free.
		var native_path = Android.Runtime.JNIEnv.NewString (path);
		try {
			var __args = stackalloc Java.Interop.JniArgumentValue [2];
			__args [0] = new Java.Interop.JniArgumentValue (native_path);
			__args [1] = new Java.Interop.JniArgumentValue ((printSettings == null) ? IntPtr.Zero : ((global::Java.Lang.Object) printSettings).Handle);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("printImage.(Ljava/lang/String;Lcom/brother/sdk/lmprinter/setting/PrintSettings;)Lcom/brother/sdk/lmprinter/PrintError;", this, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrintError> (__rm.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
		} finally {
			// Frees the temporary Java string. The .NET string needs no KeepAlive, because no Java
			// reference depends on it.
			Android.Runtime.JNIEnv.DeleteLocalRef (native_path);
			global::System.GC.KeepAlive (printSettings);
		}
	}

    /// <summary>
    /// Cached delegate for the String[] printImage overload.
    /// </summary>
    static Delegate cb_printImage_arrayLjava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_;
#pragma warning disable 0169
    static Delegate GetPrintImage_arrayLjava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_Handler()
    {
        if (cb_printImage_arrayLjava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_ == null)
            cb_printImage_arrayLjava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_ = Android.Runtime.JNINativeWrapper.CreateDelegate((_JniMarshal_PPLL_L)n_PrintImage_arrayLjava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_);
        return cb_printImage_arrayLjava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_;
    }

    static nint n_PrintImage_arrayLjava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_(nint jnienv, nint native__this, nint native_paths, nint native_printSettings)
    {
        var __this = Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.PrinterDriver>(jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        // GetArray copies the Java String[] into a new managed array; a null Java array gives
        // null.
        var paths = (string?[]?)Android.Runtime.JNIEnv.GetArray(native_paths, Android.Runtime.JniHandleOwnership.DoNotTransfer, typeof(string));
        var printSettings = Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.Setting.IPrintSettings>(native_printSettings, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        // The result handle is made before the copy-back. Afterwards any elements the managed
        // override changed are written into the Java array, so the Java caller sees them.
        var __ret = Android.Runtime.JNIEnv.ToLocalJniHandle(__this.PrintImage(paths!, printSettings));
        if (paths != null)
            Android.Runtime.JNIEnv.CopyArray(paths, native_paths);
        return __ret;
    }
#pragma warning restore 0169

	[Android.Runtime.Register ("printImage", "([Ljava/lang/String;Lcom/brother/sdk/lmprinter/setting/PrintSettings;)Lcom/brother/sdk/lmprinter/PrintError;", "GetPrintImage_arrayLjava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_Handler")]
	public unsafe virtual global::Com.Brother.Sdk.Lmprinter.PrintError? PrintImage (string?[]? paths, global::Com.Brother.Sdk.Lmprinter.Setting.IPrintSettings? printSettings)
	{
		// NewArray builds a Java String[] holding copies of each managed string. For example,
		// {"a.png", "b.png"} becomes a Java array of length 2.
		var native_paths = Android.Runtime.JNIEnv.NewArray (paths);
		try {
			var __args = stackalloc Java.Interop.JniArgumentValue [2];
			__args [0] = new Java.Interop.JniArgumentValue (native_paths);
			__args [1] = new Java.Interop.JniArgumentValue ((printSettings == null) ? IntPtr.Zero : ((global::Java.Lang.Object) printSettings).Handle);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("printImage.([Ljava/lang/String;Lcom/brother/sdk/lmprinter/setting/PrintSettings;)Lcom/brother/sdk/lmprinter/PrintError;", this, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrintError> (__rm.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
		} finally {
			// Only a non-null array was turned into a Java array, so the copy-back and the release
			// are both skipped for null. In the two-path example, both Java elements are copied
			// back into paths[0] and paths[1] before the local reference is deleted.
			if (paths != null) {
				Android.Runtime.JNIEnv.CopyArray (native_paths, paths);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_paths);
			}
			// Keeps the managed array reachable until the copy-back above has finished.
			global::System.GC.KeepAlive (paths);
			global::System.GC.KeepAlive (printSettings);
		}
	}

    /// <summary>
    /// Cached delegate for the printPDF overload that takes a single path.
    /// </summary>
    static Delegate cb_printPDF_Ljava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_;
#pragma warning disable 0169
    static Delegate GetPrintPDF_Ljava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_Handler()
    {
        if (cb_printPDF_Ljava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_ == null)
            cb_printPDF_Ljava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_ = Android.Runtime.JNINativeWrapper.CreateDelegate((_JniMarshal_PPLL_L)n_PrintPDF_Ljava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_);
        return cb_printPDF_Ljava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_;
    }

    /// <summary>
    /// Converts the path and settings from Java and calls the single-path PrintPDF, returning its
    /// result as a local handle.
    /// </summary>
    static nint n_PrintPDF_Ljava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_(nint jnienv, nint native__this, nint native_path, nint native_printSettings)
    {
        var __this = Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.PrinterDriver>(jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        var path = Android.Runtime.JNIEnv.GetString(native_path, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        var printSettings = Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.Setting.IPrintSettings>(native_printSettings, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        var __ret = __this.PrintPDF(path, printSettings);
        return Android.Runtime.JNIEnv.ToLocalJniHandle(__ret);
    }
#pragma warning restore 0169

	[Android.Runtime.Register ("printPDF", "(Ljava/lang/String;Lcom/brother/sdk/lmprinter/setting/PrintSettings;)Lcom/brother/sdk/lmprinter/PrintError;", "GetPrintPDF_Ljava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_Handler")]
	public unsafe virtual global::Com.Brother.Sdk.Lmprinter.PrintError? PrintPDF (string? path, global::Com.Brother.Sdk.Lmprinter.Setting.IPrintSettings? printSettings)
	{
		// Same temporary-string handling as the path overload of PrintImage: create before the
		// try, delete in the finally.
		var native_path = Android.Runtime.JNIEnv.NewString (path);
		try {
			var __args = stackalloc Java.Interop.JniArgumentValue [2];
			__args [0] = new Java.Interop.JniArgumentValue (native_path);
			__args [1] = new Java.Interop.JniArgumentValue ((printSettings == null) ? IntPtr.Zero : ((global::Java.Lang.Object) printSettings).Handle);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("printPDF.(Ljava/lang/String;Lcom/brother/sdk/lmprinter/setting/PrintSettings;)Lcom/brother/sdk/lmprinter/PrintError;", this, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrintError> (__rm.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
		} finally {
			Android.Runtime.JNIEnv.DeleteLocalRef (native_path);
			global::System.GC.KeepAlive (printSettings);
		}
	}

    /// <summary>
    /// Cached delegate for the printPDF overload that takes a path and an int[] of pages.
    /// </summary>
    static Delegate cb_printPDF_Ljava_lang_String_arrayILcom_brother_sdk_lmprinter_setting_PrintSettings_;
#pragma warning disable 0169
    static Delegate GetPrintPDF_Ljava_lang_String_arrayILcom_brother_sdk_lmprinter_setting_PrintSettings_Handler()
    {
        if (cb_printPDF_Ljava_lang_String_arrayILcom_brother_sdk_lmprinter_setting_PrintSettings_ == null)
            cb_printPDF_Ljava_lang_String_arrayILcom_brother_sdk_lmprinter_setting_PrintSettings_ = Android.Runtime.JNINativeWrapper.CreateDelegate((_JniMarshal_PPLLL_L)n_PrintPDF_Ljava_lang_String_arrayILcom_brother_sdk_lmprinter_setting_PrintSettings_);
        return cb_printPDF_Ljava_lang_String_arrayILcom_brother_sdk_lmprinter_setting_PrintSettings_;
    }

    /// <summary>
    /// This callback has three Java arguments, the path, the pages array and the settings, and so
    /// uses a three-parameter marshal delegate.
    /// </summary>
    static nint n_PrintPDF_Ljava_lang_String_arrayILcom_brother_sdk_lmprinter_setting_PrintSettings_(nint jnienv, nint native__this, nint native_path, nint native_pages, nint native_printSettings)
    {
        var __this = Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.PrinterDriver>(jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        var path = Android.Runtime.JNIEnv.GetString(native_path, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        // The Java int[] is copied into a new managed int[]; if a managed override changes it, the
        // changes are written back below.
        var pages = (int[]?)Android.Runtime.JNIEnv.GetArray(native_pages, Android.Runtime.JniHandleOwnership.DoNotTransfer, typeof(int));
        var printSettings = Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.Setting.IPrintSettings>(native_printSettings, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        var __ret = Android.Runtime.JNIEnv.ToLocalJniHandle(__this.PrintPDF(path, pages!, printSettings));
        if (pages != null)
            Android.Runtime.JNIEnv.CopyArray(pages, native_pages);
        return __ret;
    }
#pragma warning restore 0169

	[Android.Runtime.Register ("printPDF", "(Ljava/lang/String;[ILcom/brother/sdk/lmprinter/setting/PrintSettings;)Lcom/brother/sdk/lmprinter/PrintError;", "GetPrintPDF_Ljava_lang_String_arrayILcom_brother_sdk_lmprinter_setting_PrintSettings_Handler")]
	public unsafe virtual global::Com.Brother.Sdk.Lmprinter.PrintError? PrintPDF (string? path, int[]? pages, global::Com.Brother.Sdk.Lmprinter.Setting.IPrintSettings? printSettings)
	{
		var native_path = Android.Runtime.JNIEnv.NewString (path);
		// The pages become a Java int[] copy. For pages = {1, 3} that is an int[2] holding 1 and
		// 3.
		var native_pages = Android.Runtime.JNIEnv.NewArray (pages);
		try {
			// Three slots whose order must match the descriptor: String, then int[], then
			// PrintSettings.
			var __args = stackalloc Java.Interop.JniArgumentValue [3];
			__args [0] = new Java.Interop.JniArgumentValue (native_path);
			__args [1] = new Java.Interop.JniArgumentValue (native_pages);
			__args [2] = new Java.Interop.JniArgumentValue ((printSettings == null) ? IntPtr.Zero : ((global::Java.Lang.Object) printSettings).Handle);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("printPDF.(Ljava/lang/String;[ILcom/brother/sdk/lmprinter/setting/PrintSettings;)Lcom/brother/sdk/lmprinter/PrintError;", this, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrintError> (__rm.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
		} finally {
			// The path string is always freed; the pages array is handled separately because it
			// may be null.
			Android.Runtime.JNIEnv.DeleteLocalRef (native_path);
			if (pages != null) {
				// Copies the Java int[] back into pages. With {1, 3} in and no change by Java,
				// pages ends as {1, 3}; any element Java rewrote appears in the managed array.
				Android.Runtime.JNIEnv.CopyArray (native_pages, pages);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_pages);
			}
			global::System.GC.KeepAlive (pages);
			global::System.GC.KeepAlive (printSettings);
		}
	}

    /// <summary>
    /// Cached delegate for the printPDF overload that takes several paths.
    /// </summary>
    static Delegate cb_printPDF_arrayLjava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_;
#pragma warning disable 0169
    static Delegate GetPrintPDF_arrayLjava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_Handler()
    {
        if (cb_printPDF_arrayLjava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_ == null)
            cb_printPDF_arrayLjava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_ = Android.Runtime.JNINativeWrapper.CreateDelegate((_JniMarshal_PPLL_L)n_PrintPDF_arrayLjava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_);
        return cb_printPDF_arrayLjava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_;
    }

    static nint n_PrintPDF_arrayLjava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_(nint jnienv, nint native__this, nint native_paths, nint native_printSettings)
    {
        var __this = Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.PrinterDriver>(jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        // Same conversion as the String[] printImage callback: a managed copy of the Java array,
        // null when the Java array is null.
        var paths = (string?[]?)Android.Runtime.JNIEnv.GetArray(native_paths, Android.Runtime.JniHandleOwnership.DoNotTransfer, typeof(string));
        var printSettings = Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.Setting.IPrintSettings>(native_printSettings, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        var __ret = Android.Runtime.JNIEnv.ToLocalJniHandle(__this.PrintPDF(paths!, printSettings));
        if (paths != null)
            Android.Runtime.JNIEnv.CopyArray(paths, native_paths);
        return __ret;
    }
#pragma warning restore 0169

	[Android.Runtime.Register ("printPDF", "([Ljava/lang/String;Lcom/brother/sdk/lmprinter/setting/PrintSettings;)Lcom/brother/sdk/lmprinter/PrintError;", "GetPrintPDF_arrayLjava_lang_String_Lcom_brother_sdk_lmprinter_setting_PrintSettings_Handler")]
	public unsafe virtual global::Com.Brother.Sdk.Lmprinter.PrintError? PrintPDF (string?[]? paths, global::Com.Brother.Sdk.Lmprinter.Setting.IPrintSettings? printSettings)
	{
		// Builds the Java String[] of paths; its copy-back and release in the finally follow the
		// same null rule as PrintImage.
		var native_paths = Android.Runtime.JNIEnv.NewArray (paths);
		try {
			var __args = stackalloc Java.Interop.JniArgumentValue [2];
			__args [0] = new Java.Interop.JniArgumentValue (native_paths);
			__args [1] = new Java.Interop.JniArgumentValue ((printSettings == null) ? IntPtr.Zero : ((global::Java.Lang.Object) printSettings).Handle);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("printPDF.([Ljava/lang/String;Lcom/brother/sdk/lmprinter/setting/PrintSettings;)Lcom/brother/sdk/lmprinter/PrintError;", this, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrintError> (__rm.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
		} finally {
			// Elements changed on the Java side are copied back into paths; a null array skips
			// both steps.
			if (paths != null) {
				Android.Runtime.JNIEnv.CopyArray (native_paths, paths);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_paths);
			}
			global::System.GC.KeepAlive (paths);
			global::System.GC.KeepAlive (printSettings);
		}
	}

    /// <summary>
    /// Cached delegate for sendPRNFile with one path; this method takes no print settings.
    /// </summary>
    static Delegate cb_sendPRNFile_Ljava_lang_String_;
#pragma warning disable 0169
    static Delegate GetSendPRNFile_Ljava_lang_String_Handler()
    {
        if (cb_sendPRNFile_Ljava_lang_String_ == null)
            cb_sendPRNFile_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_L)n_SendPRNFile_Ljava_lang_String_);
        return cb_sendPRNFile_Ljava_lang_String_;
    }

    /// <summary>
    /// Only the path needs converting, so the marshal delegate carries a single object argument
    /// besides the environment and the instance.
    /// </summary>
    static nint n_SendPRNFile_Ljava_lang_String_(nint jnienv, nint native__this, nint native_path)
    {
        var __this = Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.PrinterDriver>(jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        var path = Android.Runtime.JNIEnv.GetString(native_path, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        var __ret = __this.SendPRNFile(path);
        return Android.Runtime.JNIEnv.ToLocalJniHandle(__ret);
    }
#pragma warning restore 0169

	[Android.Runtime.Register ("sendPRNFile", "(Ljava/lang/String;)Lcom/brother/sdk/lmprinter/PrintError;", "GetSendPRNFile_Ljava_lang_String_Handler")]
	public unsafe virtual global::Com.Brother.Sdk.Lmprinter.PrintError? SendPRNFile (string? path)
	{
		var native_path = Android.Runtime.JNIEnv.NewString (path);
		try {
			// One argument slot, since sendPRNFile's descriptor lists only a String. There is also
			// no settings object to keep alive in the finally.
			var __args = stackalloc Java.Interop.JniArgumentValue [1];
			__args [0] = new Java.Interop.JniArgumentValue (native_path);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("sendPRNFile.(Ljava/lang/String;)Lcom/brother/sdk/lmprinter/PrintError;", this, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrintError> (__rm.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
		} finally {
			Android.Runtime.JNIEnv.DeleteLocalRef (native_path);
		}
	}

    /// <summary>
    /// Cached delegate for sendPRNFile with an array of paths.
    /// </summary>
    static Delegate cb_sendPRNFile_arrayLjava_lang_String_;
#pragma warning disable 0169
    static Delegate GetSendPRNFile_arrayLjava_lang_String_Handler()
    {
        if (cb_sendPRNFile_arrayLjava_lang_String_ == null)
            cb_sendPRNFile_arrayLjava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_L)n_SendPRNFile_arrayLjava_lang_String_);
        return cb_sendPRNFile_arrayLjava_lang_String_;
    }

    static nint n_SendPRNFile_arrayLjava_lang_String_(nint jnienv, nint native__this, nint native_paths)
    {
        var __this = Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.PrinterDriver>(jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        // Managed copy of the Java String[]; after the call it is copied back into the Java array
        // when non-null.
        var paths = (string?[]?)Android.Runtime.JNIEnv.GetArray(native_paths, Android.Runtime.JniHandleOwnership.DoNotTransfer, typeof(string));
        var __ret = Android.Runtime.JNIEnv.ToLocalJniHandle(__this.SendPRNFile(paths!));
        if (paths != null)
            Android.Runtime.JNIEnv.CopyArray(paths, native_paths);
        return __ret;
    }
#pragma warning restore 0169

	[Android.Runtime.Register ("sendPRNFile", "([Ljava/lang/String;)Lcom/brother/sdk/lmprinter/PrintError;", "GetSendPRNFile_arrayLjava_lang_String_Handler")]
	public unsafe virtual global::Com.Brother.Sdk.Lmprinter.PrintError? SendPRNFile (string?[]? paths)
	{
		// The paths become a temporary Java String[] that is copied back and freed in the finally.
		var native_paths = Android.Runtime.JNIEnv.NewArray (paths);
		try {
			var __args = stackalloc Java.Interop.JniArgumentValue [1];
			__args [0] = new Java.Interop.JniArgumentValue (native_paths);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("sendPRNFile.([Ljava/lang/String;)Lcom/brother/sdk/lmprinter/PrintError;", this, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrintError> (__rm.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
		} finally {
			if (paths != null) {
				Android.Runtime.JNIEnv.CopyArray (native_paths, paths);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_paths);
			}
			// Only the array needs KeepAlive here, because no other wrapper is passed to Java.
			global::System.GC.KeepAlive (paths);
		}
	}

    /// <summary>
    /// Cached delegate for sendRawData, whose only parameter is a Java byte[].
    /// </summary>
    static Delegate cb_sendRawData_arrayB;
#pragma warning disable 0169
    static Delegate GetSendRawData_arrayBHandler()
    {
        if (cb_sendRawData_arrayB == null)
            cb_sendRawData_arrayB = Android.Runtime.JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_L)n_SendRawData_arrayB);
        return cb_sendRawData_arrayB;
    }

    static nint n_SendRawData_arrayB(nint jnienv, nint native__this, nint native_data)
    {
        var __this = Java.Lang.Object.GetObject<Com.Brother.Sdk.Lmprinter.PrinterDriver>(jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
        // GetArray copies the Java byte[] into a new managed byte[] with the same length.
        var data = (byte[]?)Android.Runtime.JNIEnv.GetArray(native_data, Android.Runtime.JniHandleOwnership.DoNotTransfer, typeof(byte));
        // The result handle is taken before the bytes are copied back into the Java array.
        var __ret = Android.Runtime.JNIEnv.ToLocalJniHandle(__this.SendRawData(data!));
        if (data != null)
            Android.Runtime.JNIEnv.CopyArray(data, native_data);
        return __ret;
    }
#pragma warning restore 0169

	[Android.Runtime.Register ("sendRawData", "([B)Lcom/brother/sdk/lmprinter/PrintError;", "GetSendRawData_arrayBHandler")]
	public unsafe virtual global::Com.Brother.Sdk.Lmprinter.PrintError? SendRawData (byte[]? data)
	{
		// NewArray copies the bytes into a Java byte[]. For a 4-byte payload, 4 bytes are copied
		// out here and, if data is non-null, 4 copied back in the finally.
		var native_data = Android.Runtime.JNIEnv.NewArray (data);
		try {
			var __args = stackalloc Java.Interop.JniArgumentValue [1];
			__args [0] = new Java.Interop.JniArgumentValue (native_data);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("sendRawData.([B)Lcom/brother/sdk/lmprinter/PrintError;", this, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrintError> (__rm.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
		} finally {
			// A null data array skips the copy-back and release, so only KeepAlive runs for it.
			if (data != null) {
				Android.Runtime.JNIEnv.CopyArray (native_data, data);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_data);
			}
			global::System.GC.KeepAlive (data);
		}
	}

	/// <summary>
	/// Shared table of Java method IDs for this class, keyed by the Java class name and the managed
	/// type. As a static readonly field, it is set during type initialization, before any member
	/// above can use it.
	/// </summary>
	static readonly Java.Interop.JniPeerMembers _members = new Android.Runtime.XAPeerMembers ("com/brother/sdk/lmprinter/PrinterDriver", typeof (PrinterDriver));
}
