using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Brother.Sdk.Lmprinter.Setting {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/interface[@name='PrintSettings']"
	[Register ("com/brother/sdk/lmprinter/setting/PrintSettings")]
	public partial interface IPrintSettings : IJavaObject, IJavaPeerable {
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='PrintImageSettings.CompressMode']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/setting/PrintImageSettings$CompressMode", DoNotGenerateAcw=true)]
	public sealed class PrintImageSettingsCompressMode : global::Java.Lang.Enum {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/setting/PrintImageSettings$CompressMode", typeof (PrintImageSettingsCompressMode));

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

		internal PrintImageSettingsCompressMode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='PrintImageSettings.Halftone']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/setting/PrintImageSettings$Halftone", DoNotGenerateAcw=true)]
	public sealed class PrintImageSettingsHalftone : global::Java.Lang.Enum {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/setting/PrintImageSettings$Halftone", typeof (PrintImageSettingsHalftone));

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

		internal PrintImageSettingsHalftone (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='PrintImageSettings.HorizontalAlignment']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/setting/PrintImageSettings$HorizontalAlignment", DoNotGenerateAcw=true)]
	public sealed class PrintImageSettingsHorizontalAlignment : global::Java.Lang.Enum {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/setting/PrintImageSettings$HorizontalAlignment", typeof (PrintImageSettingsHorizontalAlignment));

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

		internal PrintImageSettingsHorizontalAlignment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='PrintImageSettings.Orientation']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/setting/PrintImageSettings$Orientation", DoNotGenerateAcw=true)]
	public sealed class PrintImageSettingsOrientation : global::Java.Lang.Enum {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/setting/PrintImageSettings$Orientation", typeof (PrintImageSettingsOrientation));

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

		internal PrintImageSettingsOrientation (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='PrintImageSettings.PrintQuality']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/setting/PrintImageSettings$PrintQuality", DoNotGenerateAcw=true)]
	public sealed class PrintImageSettingsPrintQuality : global::Java.Lang.Enum {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/setting/PrintImageSettings$PrintQuality", typeof (PrintImageSettingsPrintQuality));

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

		internal PrintImageSettingsPrintQuality (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='PrintImageSettings.ScaleMode']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/setting/PrintImageSettings$ScaleMode", DoNotGenerateAcw=true)]
	public sealed class PrintImageSettingsScaleMode : global::Java.Lang.Enum {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/setting/PrintImageSettings$ScaleMode", typeof (PrintImageSettingsScaleMode));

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

		internal PrintImageSettingsScaleMode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter.setting']/class[@name='PrintImageSettings.VerticalAlignment']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/setting/PrintImageSettings$VerticalAlignment", DoNotGenerateAcw=true)]
	public sealed class PrintImageSettingsVerticalAlignment : global::Java.Lang.Enum {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/brother/sdk/lmprinter/setting/PrintImageSettings$VerticalAlignment", typeof (PrintImageSettingsVerticalAlignment));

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

		internal PrintImageSettingsVerticalAlignment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
