using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeImageBuffer']"
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/common/geometry/NativeImageBuffer", DoNotGenerateAcw=true)]
	public abstract class NativeImageBuffer : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/common/geometry/NativeImageBuffer", typeof (NativeImageBuffer));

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

		protected NativeImageBuffer (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		public abstract int Height {
			[Register ("getHeight", "()I", "GetGetHeightHandler")]
			get;
		}

		public abstract global::System.Collections.Generic.IList<global::Evsanix.DataCapture.Core.Common.Graphic.ImagePlane> Planes {
			[Register ("getPlanes", "()Ljava/util/ArrayList;", "GetGetPlanesHandler")]
			get;
		}

		public abstract int Width {
			[Register ("getWidth", "()I", "GetGetWidthHandler")]
			get;
		}

		[Register ("deepCopy", "()Lcom/evsanix/datacapture/core/internal/sdk/common/geometry/NativeImageBuffer;", "GetDeepCopyHandler")]
		public abstract global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeImageBuffer DeepCopy ();

		[Register ("toBitmap", "()[B", "GetToBitmapHandler")]
		public abstract byte[] ToBitmap ();
	}
}
