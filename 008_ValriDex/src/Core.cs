/*
 * Lets .NET code use Java geometry and async types through JNI, and lets Java call into .NET
 * subclasses of them. Each abstract class keeps a static JniPeerMembers table for its Java class.
 * Its Invoker subclass implements the abstract members by looking up a Java method by its
 * "name.signature" key, invoking it virtually, and wrapping the returned reference as a managed
 * object. In the other direction, Java calls on a managed subclass enter through static n_
 * methods, reached through cached delegates named in the Register attributes. These find the
 * managed object for the Java reference and call its override. Static factories call Java static
 * methods directly.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry {
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/common/geometry/NativeImageBuffer", DoNotGenerateAcw=true)]
	internal class NativeImageBufferInvoker : NativeImageBuffer {

		/// <summary>
		/// Wraps an existing Java object. The transfer value says whether this wrapper takes over
		/// the given JNI reference or leaves it to the caller.
		/// </summary>
		public NativeImageBufferInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer) {}

	/// <summary>
	/// Method IDs are resolved and cached through this table, keyed by strings such as
	/// "getHeight.()I". It shadows the base class's table, so invoker calls resolve against the
	/// same Java class but report the invoker as the managed peer.
	/// </summary>
	static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/common/geometry/NativeImageBuffer", typeof (NativeImageBufferInvoker));
		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Returning the invoker's own table makes the base class's plumbing use it for lookups
			// on this instance.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			// Reports the invoker type as the managed peer type tied to this table.
			get { return _members.ManagedPeerType; }
		}

		public override unsafe int Height {
			[Register ("getHeight", "()I", "GetGetHeightHandler")]
			get {
				// The key joins the Java method name and its JNI signature; "()I" means no
				// arguments and an int result.
				const string __id = "getHeight.()I";

				// An abstract invoke always dispatches virtually, so the Java subclass's override
				// runs. The null argument pointer matches the empty parameter list.
				return _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
			}
		}

		public override unsafe global::System.Collections.Generic.IList<global::Evsanix.DataCapture.Core.Common.Graphic.ImagePlane> Planes {
			[Register ("getPlanes", "()Ljava/util/ArrayList;", "GetGetPlanesHandler")]
			get {
				// The signature returns java.util.ArrayList, so the Java method must declare
				// exactly that type for the lookup to succeed.
				const string __id = "getPlanes.()Ljava/util/ArrayList;";

				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// TransferLocalRef hands the local reference returned by the call to the new list
				// wrapper, so it is not released separately here.
				return global::Android.Runtime.JavaList<global::Evsanix.DataCapture.Core.Common.Graphic.ImagePlane>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public override unsafe int Width {
			[Register ("getWidth", "()I", "GetGetWidthHandler")]
			get {
				const string __id = "getWidth.()I";

				return _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
			}
		}

		[Register ("deepCopy", "()Lcom/evsanix/datacapture/core/internal/sdk/common/geometry/NativeImageBuffer;", "GetDeepCopyHandler")]
		public override unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeImageBuffer DeepCopy ()
		{
			// The return type in the signature is the abstract Java class itself; Java may return
			// any subclass of it.
			const string __id = "deepCopy.()Lcom/evsanix/datacapture/core/internal/sdk/common/geometry/NativeImageBuffer;";

			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// GetObject reuses the managed peer already registered for that Java object if there
			// is one. Otherwise it creates a wrapper and takes over the local reference.
			return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeImageBuffer> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("toBitmap", "()[B", "GetToBitmapHandler")]
		public override unsafe byte[] ToBitmap ()
		{
			// "()[B" means no arguments and a Java byte array result.
			const string __id = "toBitmap.()[B";

			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// GetArray returns a general Array, so the cast to byte[] relies on the element type
			// argument typeof(byte) matching the Java array.
			return (byte[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

	}

	/// <summary>
	/// Abstract size description that can be implemented in Java, or in .NET by subclassing. A .NET
	/// override is reached from Java through the handler methods named in each Register attribute.
	/// The static Create… methods ask Java to build an instance from one of four input forms: a
	/// height with an aspect ratio, a width with an aspect ratio, a fraction of the shorter
	/// dimension with an aspect ratio, or an explicit width and height.
	/// </summary>
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/common/geometry/NativeSizeWithUnitAndAspect", DoNotGenerateAcw=true)]
	public abstract class NativeSizeWithUnitAndAspect : global::Java.Lang.Object {
		/// <summary>
		/// Shared by the constructors and static factories of this class. The invoker keeps its own
		/// separate table.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/common/geometry/NativeSizeWithUnitAndAspect", typeof (NativeSizeWithUnitAndAspect));

		/// <summary>
		/// Raw JNI class handle of the Java class, for code in the same assembly that needs the
		/// jclass directly.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// Class handle the base plumbing uses, with ThresholdType, when deciding how to
			// dispatch Java calls for this instance.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when wrapping a Java object that already exists, for example by the invoker. It
		/// does not create a new Java instance.
		/// </summary>
		protected NativeSizeWithUnitAndAspect (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe NativeSizeWithUnitAndAspect () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "()V";

			// A non-zero handle here means a Java peer was already attached before this body ran.
			// Creating a second one would orphan it, so the body stops.
			if (Handle != IntPtr.Zero)
				return;

			// The Java object is allocated for GetType(), not this abstract type. A managed
			// subclass therefore gets an instance of its own Java class, whose methods route back
			// to its overrides.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
			// The handle is attached before the Java constructor runs in FinishCreateInstance.
			// That way, any callback made during construction can already find this managed
			// object.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		/// <summary>
		/// Holds the delegate once built, so repeated registrations of getHeightWithAspect reuse
		/// one instance and it stays referenced for as long as Java may call it.
		/// </summary>
		static Delegate cb_getHeightWithAspect;
#pragma warning disable 0169
		/// <summary>
		/// Found by the name given as the third Register argument on HeightWithAspect. It runs when
		/// a managed subclass's Java methods are bound to managed code.
		/// </summary>
		static Delegate GetGetHeightWithAspectHandler ()
		{
			if (cb_getHeightWithAspect == null)
				cb_getHeightWithAspect = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetHeightWithAspect);
			return cb_getHeightWithAspect;
		}

		/// <summary>
		/// Java entry point for getHeightWithAspect on a managed subclass. It looks up the managed
		/// object with DoNotTransfer because the incoming reference belongs to the JNI call. It
		/// then reads the abstract property, so the subclass's override supplies the value.
		/// </summary>
		static IntPtr n_GetHeightWithAspect (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The result goes back to Java as a new local JNI reference to the returned object.
			return JNIEnv.ToLocalJniHandle (__this.HeightWithAspect);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached handler delegate for getShorterDimensionWithAspect, built on first request.
		/// </summary>
		static Delegate cb_getShorterDimensionWithAspect;
#pragma warning disable 0169
		static Delegate GetGetShorterDimensionWithAspectHandler ()
		{
			if (cb_getShorterDimensionWithAspect == null)
				cb_getShorterDimensionWithAspect = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetShorterDimensionWithAspect);
			return cb_getShorterDimensionWithAspect;
		}

		/// <summary>
		/// Same path as the height callback. It resolves the managed object for the Java reference
		/// and returns its ShorterDimensionWithAspect as a local reference.
		/// </summary>
		static IntPtr n_GetShorterDimensionWithAspect (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.ShorterDimensionWithAspect);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached handler delegate for getSizingMode, built on first request.
		/// </summary>
		static Delegate cb_getSizingMode;
#pragma warning disable 0169
		static Delegate GetGetSizingModeHandler ()
		{
			if (cb_getSizingMode == null)
				cb_getSizingMode = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSizingMode);
			return cb_getSizingMode;
		}

		/// <summary>
		/// Java entry point for getSizingMode. The mode comes from the managed override and goes
		/// back as an object reference, not a primitive.
		/// </summary>
		static IntPtr n_GetSizingMode (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.SizingMode);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached handler delegate for getWidthAndHeight, built on first request.
		/// </summary>
		static Delegate cb_getWidthAndHeight;
#pragma warning disable 0169
		static Delegate GetGetWidthAndHeightHandler ()
		{
			if (cb_getWidthAndHeight == null)
				cb_getWidthAndHeight = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetWidthAndHeight);
			return cb_getWidthAndHeight;
		}

		/// <summary>
		/// Java entry point for getWidthAndHeight. It returns the managed override's size object to
		/// Java as a local reference.
		/// </summary>
		static IntPtr n_GetWidthAndHeight (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.WidthAndHeight);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached handler delegate for getWidthWithAspect, built on first request.
		/// </summary>
		static Delegate cb_getWidthWithAspect;
#pragma warning disable 0169
		static Delegate GetGetWidthWithAspectHandler ()
		{
			if (cb_getWidthWithAspect == null)
				cb_getWidthWithAspect = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetWidthWithAspect);
			return cb_getWidthWithAspect;
		}

		/// <summary>
		/// Java entry point for getWidthWithAspect. It follows the same lookup-then-read path as
		/// the other property callbacks.
		/// </summary>
		static IntPtr n_GetWidthWithAspect (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.WidthWithAspect);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeSizeWithUnitAndAspect']/method[@name='createWithHeightAndAspectRatio' and count(parameter)=2 and parameter[1][@type='com.evsanix.datacapture.core.common.geometry.FloatWithUnit'] and parameter[2][@type='float']]"
		[global::Android.Runtime.Register ("createWithHeightAndAspectRatio", "(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;F)Lcom/evsanix/datacapture/core/internal/sdk/common/geometry/NativeSizeWithUnitAndAspect;", "")]
		public static unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect CreateWithHeightAndAspectRatio (global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit height, float aspectRatio)
		{
			// The finally block keeps height reachable until the Java call returns. Without it,
			// the collector could finalize the wrapper after its Handle is read and release the
			// reference Java is still using.
			try {
				// Two argument slots on the stack, one per Java parameter, in declaration order.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null height is passed as a zero handle, which Java receives as null.
				__args [0] = new JniArgumentValue (height is null ? IntPtr.Zero : ((global::Java.Lang.Object) height).Handle);
				// The float goes across unchanged as a Java float.
				__args [1] = new JniArgumentValue (aspectRatio);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("createWithHeightAndAspectRatio.(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;F)Lcom/evsanix/datacapture/core/internal/sdk/common/geometry/NativeSizeWithUnitAndAspect;", __args);
				// A static call, so no instance is involved. The returned object is wrapped,
				// reusing any existing managed peer, and the local reference is handed over.
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				GC.KeepAlive (height);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeSizeWithUnitAndAspect']/method[@name='createWithShorterDimensionAndAspectRatio' and count(parameter)=2 and parameter[1][@type='float'] and parameter[2][@type='float']]"
		[global::Android.Runtime.Register ("createWithShorterDimensionAndAspectRatio", "(FF)Lcom/evsanix/datacapture/core/internal/sdk/common/geometry/NativeSizeWithUnitAndAspect;", "")]
		public static unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect CreateWithShorterDimensionAndAspectRatio (float fraction, float aspectRatio)
		{
			// No try/finally is needed because both arguments are plain floats with no managed
			// wrapper to keep alive.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (fraction);
			__args [1] = new JniArgumentValue (aspectRatio);
			// The "(FF)" signature means both values are passed as floats, fraction first, then
			// aspect ratio.
			var __rm = _members.StaticMethods.InvokeObjectMethod ("createWithShorterDimensionAndAspectRatio.(FF)Lcom/evsanix/datacapture/core/internal/sdk/common/geometry/NativeSizeWithUnitAndAspect;", __args);
			return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeSizeWithUnitAndAspect']/method[@name='createWithWidthAndAspectRatio' and count(parameter)=2 and parameter[1][@type='com.evsanix.datacapture.core.common.geometry.FloatWithUnit'] and parameter[2][@type='float']]"
		[global::Android.Runtime.Register ("createWithWidthAndAspectRatio", "(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;F)Lcom/evsanix/datacapture/core/internal/sdk/common/geometry/NativeSizeWithUnitAndAspect;", "")]
		public static unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect CreateWithWidthAndAspectRatio (global::Evsanix.DataCapture.Core.Common.Geometry.FloatWithUnit width, float aspectRatio)
		{
			// Keeps width alive for the length of the Java call, for the same reason as in the
			// height factory.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null width becomes a Java null, the same as for height.
				__args [0] = new JniArgumentValue (width is null ? IntPtr.Zero : ((global::Java.Lang.Object) width).Handle);
				__args [1] = new JniArgumentValue (aspectRatio);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("createWithWidthAndAspectRatio.(Lcom/evsanix/datacapture/core/common/geometry/FloatWithUnit;F)Lcom/evsanix/datacapture/core/internal/sdk/common/geometry/NativeSizeWithUnitAndAspect;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				GC.KeepAlive (width);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeSizeWithUnitAndAspect']/method[@name='createWithWidthAndHeight' and count(parameter)=1 and parameter[1][@type='com.evsanix.datacapture.core.common.geometry.SizeWithUnit']]"
		[global::Android.Runtime.Register ("createWithWidthAndHeight", "(Lcom/evsanix/datacapture/core/common/geometry/SizeWithUnit;)Lcom/evsanix/datacapture/core/internal/sdk/common/geometry/NativeSizeWithUnitAndAspect;", "")]
		public static unsafe global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect CreateWithWidthAndHeight (global::Evsanix.DataCapture.Core.Common.Geometry.SizeWithUnit widthAndHeight)
		{
			// A single object argument. Its wrapper is kept alive until the call returns.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null widthAndHeight is passed to Java as null.
				__args [0] = new JniArgumentValue (widthAndHeight is null ? IntPtr.Zero : ((global::Java.Lang.Object) widthAndHeight).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("createWithWidthAndHeight.(Lcom/evsanix/datacapture/core/common/geometry/SizeWithUnit;)Lcom/evsanix/datacapture/core/internal/sdk/common/geometry/NativeSizeWithUnitAndAspect;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				GC.KeepAlive (widthAndHeight);
			}
		}

		/// <summary>
		/// Cached handler delegate for toJson, built on first request.
		/// </summary>
		static Delegate cb_toJson;
#pragma warning disable 0169
		static Delegate GetToJsonHandler ()
		{
			if (cb_toJson == null)
				cb_toJson = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_ToJson);
			return cb_toJson;
		}

		/// <summary>
		/// Java entry point for toJson. It calls the managed override and returns its string to
		/// Java.
		/// </summary>
		static IntPtr n_ToJson (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Geometry.NativeSizeWithUnitAndAspect> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// NewString builds a Java string from the managed result and returns a local reference
			// to it.
			return JNIEnv.NewString (__this.ToJson ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeSizeWithUnitAndAspect']/method[@name='getHeightWithAspect' and count(parameter)=0]"
		public abstract global::Evsanix.DataCapture.Core.Common.Geometry.SizeWithAspect HeightWithAspect {
			// The third argument names the static method that supplies the callback delegate.
			// Renaming either side breaks the link for managed subclasses.
			[global::Android.Runtime.Register ("getHeightWithAspect", "()Lcom/evsanix/datacapture/core/common/geometry/SizeWithAspect;", "GetGetHeightWithAspectHandler")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeSizeWithUnitAndAspect']/method[@name='getShorterDimensionWithAspect' and count(parameter)=0]"
		public abstract global::Evsanix.DataCapture.Core.Common.Geometry.SizeWithAspect ShorterDimensionWithAspect {
			// Links this getter to GetGetShorterDimensionWithAspectHandler for calls coming from
			// Java.
			[global::Android.Runtime.Register ("getShorterDimensionWithAspect", "()Lcom/evsanix/datacapture/core/common/geometry/SizeWithAspect;", "GetGetShorterDimensionWithAspectHandler")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeSizeWithUnitAndAspect']/method[@name='getSizingMode' and count(parameter)=0]"
		public abstract global::Evsanix.DataCapture.Core.Common.Geometry.SizingMode SizingMode {
			// Links this getter to GetGetSizingModeHandler. The Java method returns a SizingMode
			// object.
			[global::Android.Runtime.Register ("getSizingMode", "()Lcom/evsanix/datacapture/core/common/geometry/SizingMode;", "GetGetSizingModeHandler")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeSizeWithUnitAndAspect']/method[@name='getWidthAndHeight' and count(parameter)=0]"
		public abstract global::Evsanix.DataCapture.Core.Common.Geometry.SizeWithUnit WidthAndHeight {
			// Links this getter to GetGetWidthAndHeightHandler. Unlike its neighbours, the result
			// type is SizeWithUnit.
			[global::Android.Runtime.Register ("getWidthAndHeight", "()Lcom/evsanix/datacapture/core/common/geometry/SizeWithUnit;", "GetGetWidthAndHeightHandler")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeSizeWithUnitAndAspect']/method[@name='getWidthWithAspect' and count(parameter)=0]"
		public abstract global::Evsanix.DataCapture.Core.Common.Geometry.SizeWithAspect WidthWithAspect {
			// Links this getter to GetGetWidthWithAspectHandler for calls coming from Java.
			[global::Android.Runtime.Register ("getWidthWithAspect", "()Lcom/evsanix/datacapture/core/common/geometry/SizeWithAspect;", "GetGetWidthWithAspectHandler")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeSizeWithUnitAndAspect']/method[@name='toJson' and count(parameter)=0]"
		[global::Android.Runtime.Register ("toJson", "()Ljava/lang/String;", "GetToJsonHandler")]
		public abstract string ToJson ();

	}

	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/common/geometry/NativeSizeWithUnitAndAspect", DoNotGenerateAcw=true)]
	internal class NativeSizeWithUnitAndAspectInvoker : NativeSizeWithUnitAndAspect {

		/// <summary>
		/// Wraps an existing Java size object. The transfer value decides ownership of the
		/// reference.
		/// </summary>
		public NativeSizeWithUnitAndAspectInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Separate table for the invoker. Its method lookups target the same Java class name as
		/// the abstract base.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/common/geometry/NativeSizeWithUnitAndAspect", typeof (NativeSizeWithUnitAndAspectInvoker));
		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Returns the invoker's table so base plumbing resolves methods through it.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			// Reports the invoker type as the managed peer type for this table.
			get { return _members.ManagedPeerType; }
		}

		public override global::Evsanix.DataCapture.Core.Common.Geometry.SizeWithAspect HeightWithAspect {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeSizeWithUnitAndAspect']/method[@name='getHeightWithAspect' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getHeightWithAspect", "()Lcom/evsanix/datacapture/core/common/geometry/SizeWithAspect;", "GetGetHeightWithAspectHandler")]
			get {
			// Cache key for the Java getter. The signature must match the Java declaration
			// exactly, return type included.
			const string __id = "getHeightWithAspect.()Lcom/evsanix/datacapture/core/common/geometry/SizeWithAspect;";

				// Dispatches virtually to whatever Java subclass implements getHeightWithAspect.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// Wraps the returned object and takes over the local reference. The ! asserts
				// non-null for the nullable checker only; no runtime check is made.
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.SizeWithAspect> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		public override global::Evsanix.DataCapture.Core.Common.Geometry.SizeWithAspect ShorterDimensionWithAspect {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeSizeWithUnitAndAspect']/method[@name='getShorterDimensionWithAspect' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getShorterDimensionWithAspect", "()Lcom/evsanix/datacapture/core/common/geometry/SizeWithAspect;", "GetGetShorterDimensionWithAspectHandler")]
			get {
			const string __id = "getShorterDimensionWithAspect.()Lcom/evsanix/datacapture/core/common/geometry/SizeWithAspect;";

				// Virtual Java call for the shorter-dimension size, with no arguments.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.SizeWithAspect> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		public override global::Evsanix.DataCapture.Core.Common.Geometry.SizingMode SizingMode {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeSizeWithUnitAndAspect']/method[@name='getSizingMode' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getSizingMode", "()Lcom/evsanix/datacapture/core/common/geometry/SizingMode;", "GetGetSizingModeHandler")]
			get {
			const string __id = "getSizingMode.()Lcom/evsanix/datacapture/core/common/geometry/SizingMode;";

				// Calls getSizingMode on the Java object. The mode comes back as an object
				// reference.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// Wraps the returned mode object, reusing any managed peer already registered for
				// it.
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.SizingMode> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		public override global::Evsanix.DataCapture.Core.Common.Geometry.SizeWithUnit WidthAndHeight {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeSizeWithUnitAndAspect']/method[@name='getWidthAndHeight' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getWidthAndHeight", "()Lcom/evsanix/datacapture/core/common/geometry/SizeWithUnit;", "GetGetWidthAndHeightHandler")]
			get {
			const string __id = "getWidthAndHeight.()Lcom/evsanix/datacapture/core/common/geometry/SizeWithUnit;";

				// Calls getWidthAndHeight on the Java object.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// Wraps the result as SizeWithUnit and takes over its local reference.
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.SizeWithUnit> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		public override global::Evsanix.DataCapture.Core.Common.Geometry.SizeWithAspect WidthWithAspect {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeSizeWithUnitAndAspect']/method[@name='getWidthWithAspect' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getWidthWithAspect", "()Lcom/evsanix/datacapture/core/common/geometry/SizeWithAspect;", "GetGetWidthWithAspectHandler")]
			get {
			const string __id = "getWidthWithAspect.()Lcom/evsanix/datacapture/core/common/geometry/SizeWithAspect;";

				// Calls getWidthWithAspect on the Java object.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Core.Common.Geometry.SizeWithAspect> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.evsanix.datacapture.core.internal.sdk.common.geometry']/class[@name='NativeSizeWithUnitAndAspect']/method[@name='toJson' and count(parameter)=0]"
		[global::Android.Runtime.Register ("toJson", "()Ljava/lang/String;", "GetToJsonHandler")]
		public override unsafe string ToJson ()
		{
			// The key pairs toJson with a signature that returns java.lang.String.
			const string __id = "toJson.()Ljava/lang/String;";

			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// GetString converts the Java string to a managed string and, with TransferLocalRef,
			// disposes of the returned local reference.
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
		}

	}
}
namespace Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async {
	/// <summary>
	/// Callback object holding one abstract run(boolean) method. A .NET subclass implements Run,
	/// and Java calls to run on its instance reach that override through n_Run_Z.
	/// </summary>
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/common/async/NativeBoolCallable", DoNotGenerateAcw=true)]
	public abstract class NativeBoolCallable : global::Java.Lang.Object {
		/// <summary>
		/// Table for this callback class, used by its constructors.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/common/async/NativeBoolCallable", typeof (NativeBoolCallable));

		/// <summary>
		/// JNI class handle for code in this assembly that needs the raw jclass.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// Class handle the base plumbing uses with ThresholdType when dispatching for this
			// instance.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java callable without creating a new Java object.
		/// </summary>
		protected NativeBoolCallable (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe NativeBoolCallable () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "()V";

			// Stops if a Java peer is already attached, so only one Java object backs this managed
			// instance.
			if (Handle != IntPtr.Zero)
				return;

			// Allocates the Java object for the runtime type, so a subclass's own Java class is
			// created.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
			// Attaches the handle before the Java constructor runs below, so callbacks during
			// construction find this object.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		/// <summary>
		/// Cached delegate for the run(boolean) callback, built on first request.
		/// </summary>
		static Delegate cb_run_Z;
#pragma warning disable 0169
		/// <summary>
		/// Found by name from the Register attribute on Run. It supplies the native entry point
		/// when a subclass is bound.
		/// </summary>
		static Delegate GetRun_ZHandler ()
		{
			if (cb_run_Z == null)
				cb_run_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_Run_Z);
			return cb_run_Z;
		}

		/// <summary>
		/// Java entry point for run. It finds the managed callback for the Java reference, without
		/// taking ownership of that reference, and passes the boolean on unchanged.
		/// </summary>
		static void n_Run_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeBoolCallable __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeBoolCallable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Virtual call, so the subclass's Run override handles the value.
			__this.Run (p0);
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("run", "(Z)V", "GetRun_ZHandler")]
		public abstract void Run (bool p0);

	}

	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/common/async/NativeBoolCallable", DoNotGenerateAcw=true)]
	internal class NativeBoolCallableInvoker : NativeBoolCallable {

		/// <summary>
		/// Wraps an existing Java callable, with ownership set by transfer.
		/// </summary>
		public NativeBoolCallableInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Invoker's own table for the same Java class name.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/common/async/NativeBoolCallable", typeof (NativeBoolCallableInvoker));
		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Returns the invoker's table for method lookups on this instance.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			// Reports the invoker type as the managed peer type.
			get { return _members.ManagedPeerType; }
		}

		[global::Android.Runtime.Register ("run", "(Z)V", "GetRun_ZHandler")]
		public override unsafe void Run (bool p0)
		{
			// Key for Java run with one boolean parameter and no result.
			const string __id = "run.(Z)V";

			// One stack slot holds the boolean argument.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// Virtual dispatch to the Java implementation. No result is read back.
			_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

	}

	/// <summary>
	/// Abstract future that accepts a NativeBoolCallable through Then. A .NET subclass implements
	/// Then, and Java calls to then on its instance are routed to that override.
	/// </summary>
	[global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture", DoNotGenerateAcw=true)]
	public abstract class NativeWrappedFuture : global::Java.Lang.Object {
		/// <summary>
		/// Table for this future class, used by its constructors.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/common/async/NativeWrappedFuture", typeof (NativeWrappedFuture));

		/// <summary>
		/// JNI class handle for code in this assembly that needs the raw jclass.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// Class handle the base plumbing uses with ThresholdType for dispatch.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java future without creating a new Java object.
		/// </summary>
		protected NativeWrappedFuture (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe NativeWrappedFuture () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "()V";

			// Skips creation when a Java peer was already attached, keeping one Java object per
			// managed instance.
			if (Handle != IntPtr.Zero)
				return;

			// Allocates the Java object for the runtime type, so a subclass's Java class is used.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
			// Attaches the handle before the Java constructor runs, so early callbacks find this
			// managed object.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		/// <summary>
		/// Cached delegate for then(NativeBoolCallable). The mangled name encodes the parameter
		/// type to keep it distinct from other overloads.
		/// </summary>
		static Delegate cb_then_Lcom_evsanix_datacapture_core_internal_sdk_common_async_NativeBoolCallable_;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on Then and called when the subclass's native methods
		/// are bound. It builds the delegate once and then reuses it.
		/// </summary>
		static Delegate GetThen_Lcom_evsanix_datacapture_core_internal_sdk_common_async_NativeBoolCallable_Handler ()
		{
			if (cb_then_Lcom_evsanix_datacapture_core_internal_sdk_common_async_NativeBoolCallable_ == null)
				cb_then_Lcom_evsanix_datacapture_core_internal_sdk_common_async_NativeBoolCallable_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Then_Lcom_evsanix_datacapture_core_internal_sdk_common_async_NativeBoolCallable_);
			return cb_then_Lcom_evsanix_datacapture_core_internal_sdk_common_async_NativeBoolCallable_;
		}

		/// <summary>
		/// Java entry point for then. It resolves two references, the future itself and the
		/// callable argument.
		/// </summary>
		static void n_Then_Lcom_evsanix_datacapture_core_internal_sdk_common_async_NativeBoolCallable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Finds the managed future for the Java reference. That reference still belongs to the
			// JNI call, hence DoNotTransfer.
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture __this = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeWrappedFuture> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Wraps the incoming callable without taking ownership. If it was created in .NET, the
			// existing managed peer is returned, so its Run override is reachable.
			global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeBoolCallable p0 = global::Java.Lang.Object.GetObject<global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeBoolCallable> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			// Passes the callable to the managed override of Then.
			__this.Then (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// The third argument links Java calls to then with the handler method above. The signature
		/// must name the callable's Java class exactly.
		/// </summary>
		[global::Android.Runtime.Register ("then", "(Lcom/evsanix/datacapture/core/internal/sdk/common/async/NativeBoolCallable;)V", "GetThen_Lcom_evsanix_datacapture_core_internal_sdk_common_async_NativeBoolCallable_Handler")]
		public abstract void Then (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.Async.NativeBoolCallable p0);

	}
}
