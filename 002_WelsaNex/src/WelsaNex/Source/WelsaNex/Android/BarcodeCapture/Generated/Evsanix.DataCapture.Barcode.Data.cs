using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Barcode.Data {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.barcode.data']/class[@name='Symbology']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/barcode/data/Symbology", DoNotGenerateAcw=true)]
	public sealed class Symbology : global::Java.Lang.Enum {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/barcode/data/Symbology", typeof (Symbology));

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
			get { return _members.ManagedPeerType; }
		}

		internal Symbology (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.evsanix.datacapture.barcode.data']/class[@name='Symbology']/field[@name='AZTEC']"
		[Register ("AZTEC")]
		public static global::Evsanix.DataCapture.Barcode.Data.Symbology Aztec {
			get {
				const string __id = "AZTEC.Lcom/evsanix/datacapture/barcode/data/Symbology;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Data.Symbology> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.evsanix.datacapture.barcode.data']/class[@name='Symbology']/field[@name='CODE128']"
		[Register ("CODE128")]
		public static global::Evsanix.DataCapture.Barcode.Data.Symbology Code128 {
			get {
				const string __id = "CODE128.Lcom/evsanix/datacapture/barcode/data/Symbology;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Data.Symbology> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.evsanix.datacapture.barcode.data']/class[@name='Symbology']/field[@name='CODE39']"
		[Register ("CODE39")]
		public static global::Evsanix.DataCapture.Barcode.Data.Symbology Code39 {
			get {
				const string __id = "CODE39.Lcom/evsanix/datacapture/barcode/data/Symbology;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Data.Symbology> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.evsanix.datacapture.barcode.data']/class[@name='Symbology']/field[@name='CODE93']"
		[Register ("CODE93")]
		public static global::Evsanix.DataCapture.Barcode.Data.Symbology Code93 {
			get {
				const string __id = "CODE93.Lcom/evsanix/datacapture/barcode/data/Symbology;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Data.Symbology> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.evsanix.datacapture.barcode.data']/class[@name='Symbology']/field[@name='DATA_MATRIX']"
		[Register ("DATA_MATRIX")]
		public static global::Evsanix.DataCapture.Barcode.Data.Symbology DataMatrix {
			get {
				const string __id = "DATA_MATRIX.Lcom/evsanix/datacapture/barcode/data/Symbology;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Data.Symbology> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.evsanix.datacapture.barcode.data']/class[@name='Symbology']/field[@name='EAN13_UPCA']"
		[Register ("EAN13_UPCA")]
		public static global::Evsanix.DataCapture.Barcode.Data.Symbology Ean13Upca {
			get {
				const string __id = "EAN13_UPCA.Lcom/evsanix/datacapture/barcode/data/Symbology;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Data.Symbology> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.evsanix.datacapture.barcode.data']/class[@name='Symbology']/field[@name='EAN8']"
		[Register ("EAN8")]
		public static global::Evsanix.DataCapture.Barcode.Data.Symbology Ean8 {
			get {
				const string __id = "EAN8.Lcom/evsanix/datacapture/barcode/data/Symbology;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Data.Symbology> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.evsanix.datacapture.barcode.data']/class[@name='Symbology']/field[@name='INTERLEAVED_TWO_OF_FIVE']"
		[Register ("INTERLEAVED_TWO_OF_FIVE")]
		public static global::Evsanix.DataCapture.Barcode.Data.Symbology InterleavedTwoOfFive {
			get {
				const string __id = "INTERLEAVED_TWO_OF_FIVE.Lcom/evsanix/datacapture/barcode/data/Symbology;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Data.Symbology> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.evsanix.datacapture.barcode.data']/class[@name='Symbology']/field[@name='PDF417']"
		[Register ("PDF417")]
		public static global::Evsanix.DataCapture.Barcode.Data.Symbology Pdf417 {
			get {
				const string __id = "PDF417.Lcom/evsanix/datacapture/barcode/data/Symbology;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Data.Symbology> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.evsanix.datacapture.barcode.data']/class[@name='Symbology']/field[@name='QR']"
		[Register ("QR")]
		public static global::Evsanix.DataCapture.Barcode.Data.Symbology Qr {
			get {
				const string __id = "QR.Lcom/evsanix/datacapture/barcode/data/Symbology;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Data.Symbology> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.evsanix.datacapture.barcode.data']/class[@name='Symbology']/field[@name='UPCE']"
		[Register ("UPCE")]
		public static global::Evsanix.DataCapture.Barcode.Data.Symbology Upce {
			get {
				const string __id = "UPCE.Lcom/evsanix/datacapture/barcode/data/Symbology;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Barcode.Data.Symbology> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.barcode.data']/class[@name='Barcode']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/barcode/data/Barcode", DoNotGenerateAcw=true)]
	public sealed class Barcode : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/barcode/data/Barcode", typeof (Barcode));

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
			get { return _members.ManagedPeerType; }
		}

		internal Barcode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.barcode.data']/class[@name='Barcode']/method[@name='getData' and count(parameter)=0]"
		public unsafe string Data {
			[Register ("getData", "()Ljava/lang/String;", "")] get {
				const string __id = "getData.()Ljava/lang/String;";
				return JNIEnv.GetString (_members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.barcode.data']/class[@name='LocalizedOnlyBarcode']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/barcode/data/LocalizedOnlyBarcode", DoNotGenerateAcw=true)]
	public sealed class LocalizedOnlyBarcode : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/barcode/data/LocalizedOnlyBarcode", typeof (LocalizedOnlyBarcode));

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
			get { return _members.ManagedPeerType; }
		}

		internal LocalizedOnlyBarcode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
