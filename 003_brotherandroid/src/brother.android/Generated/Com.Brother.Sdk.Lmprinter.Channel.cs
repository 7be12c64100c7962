/*
 * Exposes a Java printer-connection class and its nested channel-kind enum to .NET through JNI.
 * Each static factory converts its .NET arguments into JNI values, calls the matching Java static
 * method by a name-and-signature string, and wraps the returned Java reference as a Channel.
 * Callers cannot build a Channel any other way, because the only constructor is internal and takes
 * an existing reference. Both classes send every call through their own static _members table.
 * Each call releases the temporary Java strings it created, whether the Java side returns or
 * throws.
 */
using System;
using System.ComponentModel;
using System.Text;
using Android.Runtime;
using Java.Interop;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using Java.Lang;



namespace Com.Brother.Sdk.Lmprinter {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='Channel']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/Channel", DoNotGenerateAcw=true)]
	public sealed class Channel : global::Java.Lang.Object {
		/// <summary>
		/// Raw JNI handle of the bound Java class, taken from the peer table rather than looked up
		/// by name again.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}


		/// <summary>
		/// Binds this type to the Java class named by the slash-separated path. Every method call
		/// below resolves through this table using an id of the form "javaName.signature", so a
		/// typo in either part fails only when that member is first used.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/Channel", typeof (Channel));


		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Giving the base class this table makes the inherited Java.Lang.Object calls resolve
			// against the same Java class as the calls below.
			get { return _members; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// Together with ThresholdType, this tells the base binding which Java class and which
			// managed type this wrapper stands for.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}
		
		/// <summary>
		/// The runtime uses this to wrap a Java reference it already holds. The transfer value says
		/// whether the wrapper takes over that reference, for example a local one that must be
		/// released after wrapping.
		/// </summary>
		internal Channel (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='Channel']/method[@name='getChannelInfo' and count(parameter)=0]"
		public unsafe string ChannelInfo {
			[Register ("getChannelInfo", "()Ljava/lang/String;", "")] get {
				// JNIEnv.GetString copies the Java string into a .NET string and, with
				// TransferLocalRef, frees the local reference. A null Java result gives null.
				return global::Android.Runtime.JNIEnv.GetString (_members.InstanceMethods.InvokeAbstractObjectMethod ("getChannelInfo.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='Channel']/method[@name='getChannelType' and count(parameter)=0]"
		[Register ("getChannelType", "()Lcom/brother/sdk/lmprinter/Channel$ChannelType;", "")]
		public unsafe global::Com.Brother.Sdk.Lmprinter.Channel.ChannelType GetChannelType ()
		{
			// The id must match the Java method name and JNI signature exactly, including the $
			// that marks the nested enum class.
			const string __id = "getChannelType.()Lcom/brother/sdk/lmprinter/Channel$ChannelType;";
			try {
				// GetObject wraps the returned local reference as a ChannelType and takes
				// ownership of it. The finally is empty because no arguments were converted, so
				// there is nothing to release.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.Channel.ChannelType> (_members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='Channel']/method[@name='newBluetoothChannel' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='android.bluetooth.BluetoothAdapter']]"
		[Register ("newBluetoothChannel", "(Ljava/lang/String;Landroid/bluetooth/BluetoothAdapter;)Lcom/brother/sdk/lmprinter/Channel;", "")]
		public static unsafe global::Com.Brother.Sdk.Lmprinter.Channel NewBluetoothChannel (string? macAddress, global::Android.Bluetooth.BluetoothAdapter? bluetoothAdapter)
		{
			const string __id = "newBluetoothChannel.(Ljava/lang/String;Landroid/bluetooth/BluetoothAdapter;)Lcom/brother/sdk/lmprinter/Channel;";
			// NewString creates a Java string local reference from the .NET string. A null address
			// becomes a zero handle, which Java receives as null.
			IntPtr native_macAddress = JNIEnv.NewString (macAddress);
			try {
				// Arguments go into a stack buffer in the same order as the parameters in the JNI
				// signature. A wrong order or count would hand Java the wrong values.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_macAddress);
				// A null adapter is passed as a zero handle, which is Java null. Otherwise the
				// wrapper's existing handle is passed without creating a new reference.
				__args [1] = new JniArgumentValue ((bluetoothAdapter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) bluetoothAdapter).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.Channel> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// This runs whether or not the Java method throws, so the temporary string
				// reference never stays in the thread's limited local-reference table.
				JNIEnv.DeleteLocalRef (native_macAddress);
				// Keeps the adapter wrapper reachable until the call has finished, so the garbage
				// collector cannot release its Java object while Java is still using the handle.
				GC.KeepAlive (bluetoothAdapter);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='Channel']/method[@name='newBluetoothLowEnergyChannel' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='android.content.Context'] and parameter[3][@type='android.bluetooth.BluetoothAdapter']]"
		[Register ("newBluetoothLowEnergyChannel", "(Ljava/lang/String;Landroid/content/Context;Landroid/bluetooth/BluetoothAdapter;)Lcom/brother/sdk/lmprinter/Channel;", "")]
		public static unsafe global::Com.Brother.Sdk.Lmprinter.Channel NewBluetoothLowEnergyChannel (string? localName, global::Android.Content.Context? context, global::Android.Bluetooth.BluetoothAdapter? bluetoothAdapter)
		{
			const string __id = "newBluetoothLowEnergyChannel.(Ljava/lang/String;Landroid/content/Context;Landroid/bluetooth/BluetoothAdapter;)Lcom/brother/sdk/lmprinter/Channel;";
			// Same conversion as in NewBluetoothChannel: a null name reaches Java as null.
			IntPtr native_localName = JNIEnv.NewString (localName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_localName);
				__args [1] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				// The three slots follow the signature order String, Context, BluetoothAdapter.
				// Context and adapter each become Java null when they are null.
				__args [2] = new JniArgumentValue ((bluetoothAdapter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) bluetoothAdapter).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.Channel> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// The converted name is freed first, and then both object arguments are kept alive
				// to the end of the call, for the same reasons as in NewBluetoothChannel.
				JNIEnv.DeleteLocalRef (native_localName);
				GC.KeepAlive (context);
				GC.KeepAlive (bluetoothAdapter);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='Channel']/method[@name='newUsbChannel' and count(parameter)=1 and parameter[1][@type='android.hardware.usb.UsbManager']]"
		[Register ("newUsbChannel", "(Landroid/hardware/usb/UsbManager;)Lcom/brother/sdk/lmprinter/Channel;", "")]
		public static unsafe global::Com.Brother.Sdk.Lmprinter.Channel NewUsbChannel (global::Android.Hardware.Usb.UsbManager? usbManager)
		{
			const string __id = "newUsbChannel.(Landroid/hardware/usb/UsbManager;)Lcom/brother/sdk/lmprinter/Channel;";
			// No string is converted here, so the finally only has to keep the manager wrapper
			// alive.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((usbManager == null) ? IntPtr.Zero : ((global::Java.Lang.Object) usbManager).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.Channel> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (usbManager);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='Channel']/method[@name='newWifiChannel' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("newWifiChannel", "(Ljava/lang/String;)Lcom/brother/sdk/lmprinter/Channel;", "")]
		public static unsafe global::Com.Brother.Sdk.Lmprinter.Channel NewWifiChannel (string? ipAddress)
		{
			const string __id = "newWifiChannel.(Ljava/lang/String;)Lcom/brother/sdk/lmprinter/Channel;";
			// The address string travels as a Java string local reference. A null address becomes
			// Java null.
			IntPtr native_ipAddress = JNIEnv.NewString (ipAddress);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_ipAddress);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.Channel> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_ipAddress);
			}
		}

		/// <summary>
		/// ChannelType wraps a Java enum. Its four constants are read from Java static fields on
		/// each access rather than stored in .NET.
		/// </summary>
		[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/Channel$ChannelType", DoNotGenerateAcw=true)]
		public sealed class ChannelType : global::Java.Lang.Enum {

			/// <summary>
			/// Separate peer table for the nested Java class. Inside ChannelType it hides the outer
			/// Channel table of the same name.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/Channel$ChannelType", typeof (ChannelType));

			// Metadata.xml XPath field reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='Channel.ChannelType']/field[@name='Bluetooth']"
			[Register ("Bluetooth")]
			public static global::Com.Brother.Sdk.Lmprinter.Channel.ChannelType Bluetooth {
				get {
					// Each read fetches the static field again and wraps the local reference it
					// returns. On the Java side there is only one constant object for each name.
					const string __id = "Bluetooth.Lcom/brother/sdk/lmprinter/Channel$ChannelType;";
					var __rm = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.Channel.ChannelType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='Channel.ChannelType']/field[@name='BluetoothLowEnergy']"
			[Register ("BluetoothLowEnergy")]
			public static global::Com.Brother.Sdk.Lmprinter.Channel.ChannelType BluetoothLowEnergy {
				get {
					const string __id = "BluetoothLowEnergy.Lcom/brother/sdk/lmprinter/Channel$ChannelType;";
					var __rm = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.Channel.ChannelType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='Channel.ChannelType']/field[@name='USB']"
			[Register ("USB")]
			public static global::Com.Brother.Sdk.Lmprinter.Channel.ChannelType Usb {
				get {
					// The .NET name is Usb but the Java field is USB, so the id must keep the Java
					// spelling.
					const string __id = "USB.Lcom/brother/sdk/lmprinter/Channel$ChannelType;";
					var __rm = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.Channel.ChannelType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='Channel.ChannelType']/field[@name='Wifi']"
			[Register ("Wifi")]
			public static global::Com.Brother.Sdk.Lmprinter.Channel.ChannelType Wifi {
				get {
					const string __id = "Wifi.Lcom/brother/sdk/lmprinter/Channel$ChannelType;";
					var __rm = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.Channel.ChannelType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Handle of the nested enum class, not of Channel.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Advanced)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Advanced)]
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[DebuggerBrowsable (DebuggerBrowsableState.Never)]
			[EditorBrowsable (EditorBrowsableState.Advanced)]
			protected override global::System.Type ThresholdType {
				get {
					return _members.ManagedPeerType;
				}
			}
			
			/// <summary>
			/// Only the runtime creates these wrappers, around references returned by the field
			/// reads and methods in this class.
			/// </summary>
			internal ChannelType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='Channel.ChannelType']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/brother/sdk/lmprinter/Channel$ChannelType;", "")]
			public static unsafe global::Com.Brother.Sdk.Lmprinter.Channel.ChannelType ValueOf (string? name)
			{
				const string __id = "valueOf.(Ljava/lang/String;)Lcom/brother/sdk/lmprinter/Channel$ChannelType;";
				// Java's valueOf matches the exact constant name, for example "USB" and not "Usb".
				// An unknown name makes Java throw IllegalArgumentException, and a null name
				// throws NullPointerException.
				IntPtr native_name = JNIEnv.NewString (name);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.Channel.ChannelType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='Channel.ChannelType']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lcom/brother/sdk/lmprinter/Channel$ChannelType;", "")]
			public static unsafe global::Com.Brother.Sdk.Lmprinter.Channel.ChannelType[] Values ()
			{
				const string __id = "values.()[Lcom/brother/sdk/lmprinter/Channel$ChannelType;";
				try {
					// GetArray copies the Java array into a new managed array of ChannelType
					// wrappers, in the declaration order of the Java enum, and releases the local
					// array reference.
					return (global::Com.Brother.Sdk.Lmprinter.Channel.ChannelType[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod (__id, null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Brother.Sdk.Lmprinter.Channel.ChannelType));
				} finally {
				}
			}

		}
	}
}
