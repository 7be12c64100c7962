/*
 * Exposes a Java enum from an Android library to C# as a managed peer class, so C# code can get
 * the enum's constants and call its static valueOf and values methods through JNI. A single static
 * JniPeerMembers object, built from the Java class name, serves all members here. The properties
 * read static Java fields through it, the two methods call static Java methods through it, and the
 * overrides pass it to the base Java.Lang.Object machinery. Instances are never built from C#;
 * each wraps a reference returned by Java and is produced by Java.Lang.Object.GetObject.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Brother.Sdk.Lmprinter
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='PrinterModel']"
	[global::Android.Runtime.Register ("com/brother/sdk/lmprinter/PrinterModel", DoNotGenerateAcw=true)]
	public sealed class PrinterModel : global::Java.Lang.Enum {
		/// <summary>
		/// Gives other binding code the raw JNI class handle without a second class lookup. The
		/// handle belongs to the class reference held by _members, so callers must not delete it.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hidden from the debugger and from editor completion because it is runtime plumbing
		/// rather than API. The base class reads it to find this type's JNI class, fields and
		/// methods.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Returns the shared static instance. Every wrapper object and every static member
			// therefore resolves Java fields and methods against one class reference, and no
			// wrapper looks the class up again.
			get { return _members; }
		}

		/// <summary>
		/// Both threshold overrides tell the base Object machinery which Java class and managed
		/// type this binding stands for.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// The class is sealed, so an instance's runtime type can only be PrinterModel. That
			// makes this the same handle that class_ref returns.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			// ManagedPeerType is the typeof(PrinterModel) passed to the XAPeerMembers constructor
			// below. It describes, from the .NET side, the same class that ThresholdClass
			// describes on the Java side.
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// GetObject calls this when it must wrap a Java reference that has no managed peer yet.
		/// The transfer argument says whether the wrapper takes over the given reference or leaves
		/// it with the caller; every call in this file passes TransferLocalRef. There is no public
		/// constructor, which matches a Java enum, whose constants can only be created on the Java
		/// side.
		/// </summary>
		internal PrinterModel (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Built once during static type initialization, before any property or method here can
		/// run. The string is the slash-separated JNI name of the Java class and must match it
		/// exactly, because every field lookup and static call in this class resolves against it.
		/// The type argument ties that Java class to this managed type.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("com/brother/sdk/lmprinter/PrinterModel", typeof (PrinterModel));

		// Java value constant: PrinterModel.MW_140BT
		/// <java-name>
		/// MW_140BT
		/// </java-name>
		[Register ("MW_140BT")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Mw140bt {
			// This getter shows the pattern that every constant property below repeats: read a
			// static field from Java, then wrap the reference that comes back. Nothing is stored
			// on the C# side, so each read crosses into Java again. Code that uses a constant
			// inside a loop should read it once and keep it.
			get {
				// The lookup key has three parts: the Java field name, a dot, then the field's JNI
				// type descriptor (L, the slash-separated class name, a semicolon). The field is
				// matched by both name and type. GetObjectValue returns a local reference, and
				// passing its Handle with TransferLocalRef lets GetObject take over that reference
				// and release it after wrapping.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("MW_140BT.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.MW_145BT
		/// <java-name>
		/// MW_145BT
		/// </java-name>
		[Register ("MW_145BT")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Mw145bt {
			// The field name in the Register attribute and in the lookup string must be spelled
			// exactly as the Java enum declares it. The C# property name is only a recased form
			// and plays no part in the lookup.
			get {
				// GetObject reuses a managed peer already registered for the same Java object, if
				// there is one. Otherwise it builds a new one through the internal handle
				// constructor. Each enum constant is a single Java object, so repeated reads refer
				// to the same Java instance.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("MW_145BT.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.MW_145MFi
		/// <java-name>
		/// MW_145MFi
		/// </java-name>
		[Register ("MW_145MFi")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel MW145MFi {
			// This property keeps the mixed casing of its Java name, minus the underscore, unlike
			// the lowercased names of its neighbours. C# callers must use this exact spelling,
			// while the lookup string keeps the Java spelling.
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("MW_145MFi.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.MW_170
		/// <java-name>
		/// MW_170
		/// </java-name>
		[Register ("MW_170")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Mw170 {
			get {
				// The field is resolved by name when first used at run time, not at build time. A
				// mismatch between this string and the Java class therefore shows up only as an
				// error when the property is read.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("MW_170.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.MW_260
		/// <java-name>
		/// MW_260
		/// </java-name>
		[Register ("MW_260")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Mw260 {
			get {
				// If the field ever held null, the handle would be zero and GetObject would return
				// null. No exception would occur, so callers would see a null constant.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("MW_260.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.MW_260MFi
		/// <java-name>
		/// MW_260MFi
		/// </java-name>
		[Register ("MW_260MFi")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel MW260MFi {
			get {
				// Because GetObject may hand the same wrapper to several callers, disposing a
				// wrapper returned here can break other code holding it. The Java constant itself
				// lives on, and a later read wraps it again.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("MW_260MFi.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.MW_270
		/// <java-name>
		/// MW_270
		/// </java-name>
		[Register ("MW_270")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Mw270 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("MW_270.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PJ_520
		/// <java-name>
		/// PJ_520
		/// </java-name>
		[Register ("PJ_520")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Pj520 {
			get {
				// The wrapper derives from Java.Lang.Enum, so Name() on it returns the same string
				// used in this lookup. Passing that string to ValueOf gives back the same
				// constant, which makes a round trip through a stored name possible.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PJ_520.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PJ_522
		/// <java-name>
		/// PJ_522
		/// </java-name>
		[Register ("PJ_522")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Pj522 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PJ_522.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PJ_523
		/// <java-name>
		/// PJ_523
		/// </java-name>
		[Register ("PJ_523")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Pj523 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PJ_523.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PJ_560
		/// <java-name>
		/// PJ_560
		/// </java-name>
		[Register ("PJ_560")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Pj560 {
			get {
				// C# case labels need compile-time constants, and these are property reads. To
				// branch on a model, compare with Equals or compare Name() strings instead of
				// using a switch.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PJ_560.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PJ_562
		/// <java-name>
		/// PJ_562
		/// </java-name>
		[Register ("PJ_562")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Pj562 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PJ_562.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PJ_563
		/// <java-name>
		/// PJ_563
		/// </java-name>
		[Register ("PJ_563")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Pj563 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PJ_563.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PJ_622
		/// <java-name>
		/// PJ_622
		/// </java-name>
		[Register ("PJ_622")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Pj622 {
			get {
				// To add a constant, copy this block and keep three spellings in agreement: the
				// Register attribute, the first part of the lookup string, and the Java field
				// itself. The descriptor part after the dot stays the same for every constant.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PJ_622.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PJ_623
		/// <java-name>
		/// PJ_623
		/// </java-name>
		[Register ("PJ_623")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Pj623 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PJ_623.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PJ_662
		/// <java-name>
		/// PJ_662
		/// </java-name>
		[Register ("PJ_662")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Pj662 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PJ_662.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PJ_663
		/// <java-name>
		/// PJ_663
		/// </java-name>
		[Register ("PJ_663")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Pj663 {
			get {
				// Reads from several threads are independent. No C# field changes here, and each
				// call makes its own JNI field read and its own local reference.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PJ_663.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PJ_722
		/// <java-name>
		/// PJ_722
		/// </java-name>
		[Register ("PJ_722")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Pj722 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PJ_722.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PJ_723
		/// <java-name>
		/// PJ_723
		/// </java-name>
		[Register ("PJ_723")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Pj723 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PJ_723.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PJ_762
		/// <java-name>
		/// PJ_762
		/// </java-name>
		[Register ("PJ_762")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Pj762 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PJ_762.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PJ_763
		/// <java-name>
		/// PJ_763
		/// </java-name>
		[Register ("PJ_763")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Pj763 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PJ_763.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PJ_763MFi
		/// <java-name>
		/// PJ_763MFi
		/// </java-name>
		[Register ("PJ_763MFi")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel PJ763MFi {
			get {
				// Like the other mixed-case properties, this name keeps its Java casing, so it
				// does not follow the lowercased pattern that most properties use.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PJ_763MFi.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PJ_773
		/// <java-name>
		/// PJ_773
		/// </java-name>
		[Register ("PJ_773")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Pj773 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PJ_773.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PT_D800W
		/// <java-name>
		/// PT_D800W
		/// </java-name>
		[Register ("PT_D800W")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel PtD800w {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PT_D800W.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PT_E500
		/// <java-name>
		/// PT_E500
		/// </java-name>
		[Register ("PT_E500")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel PtE500 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PT_E500.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PT_E550W
		/// <java-name>
		/// PT_E550W
		/// </java-name>
		[Register ("PT_E550W")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel PtE550w {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PT_E550W.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PT_E800W
		/// <java-name>
		/// PT_E800W
		/// </java-name>
		[Register ("PT_E800W")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel PtE800w {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PT_E800W.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PT_E850TKW
		/// <java-name>
		/// PT_E850TKW
		/// </java-name>
		[Register ("PT_E850TKW")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel PtE850tkw {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PT_E850TKW.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PT_P300BT
		/// <java-name>
		/// PT_P300BT
		/// </java-name>
		[Register ("PT_P300BT")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel PtP300bt {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PT_P300BT.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PT_P710BT
		/// <java-name>
		/// PT_P710BT
		/// </java-name>
		[Register ("PT_P710BT")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel PtP710bt {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PT_P710BT.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PT_P715eBT
		/// <java-name>
		/// PT_P715eBT
		/// </java-name>
		[Register ("PT_P715eBT")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel PTP715eBT {
			get {
				// The lowercase letter inside this name is kept as written in both the C# property
				// and the lookup string. Searching for the property with the usual casing would
				// miss it.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PT_P715eBT.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PT_P750W
		/// <java-name>
		/// PT_P750W
		/// </java-name>
		[Register ("PT_P750W")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel PtP750w {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PT_P750W.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PT_P900W
		/// <java-name>
		/// PT_P900W
		/// </java-name>
		[Register ("PT_P900W")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel PtP900w {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PT_P900W.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PT_P910BT
		/// <java-name>
		/// PT_P910BT
		/// </java-name>
		[Register ("PT_P910BT")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel PtP910bt {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PT_P910BT.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.PT_P950NW
		/// <java-name>
		/// PT_P950NW
		/// </java-name>
		[Register ("PT_P950NW")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel PtP950nw {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("PT_P950NW.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.QL_1100
		/// <java-name>
		/// QL_1100
		/// </java-name>
		[Register ("QL_1100")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Ql1100 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("QL_1100.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.QL_1110NWB
		/// <java-name>
		/// QL_1110NWB
		/// </java-name>
		[Register ("QL_1110NWB")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Ql1110nwb {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("QL_1110NWB.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.QL_1115NWB
		/// <java-name>
		/// QL_1115NWB
		/// </java-name>
		[Register ("QL_1115NWB")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Ql1115nwb {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("QL_1115NWB.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.QL_580N
		/// <java-name>
		/// QL_580N
		/// </java-name>
		[Register ("QL_580N")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Ql580n {
			get {
				// The order of properties in this file has no effect at run time. Each property is
				// independent, and the Java declaration alone fixes ordinal values and the order
				// that Values returns.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("QL_580N.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.QL_710W
		/// <java-name>
		/// QL_710W
		/// </java-name>
		[Register ("QL_710W")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Ql710w {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("QL_710W.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.QL_720NW
		/// <java-name>
		/// QL_720NW
		/// </java-name>
		[Register ("QL_720NW")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Ql720nw {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("QL_720NW.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.QL_800
		/// <java-name>
		/// QL_800
		/// </java-name>
		[Register ("QL_800")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Ql800 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("QL_800.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.QL_810W
		/// <java-name>
		/// QL_810W
		/// </java-name>
		[Register ("QL_810W")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Ql810w {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("QL_810W.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.QL_820NWB
		/// <java-name>
		/// QL_820NWB
		/// </java-name>
		[Register ("QL_820NWB")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Ql820nwb {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("QL_820NWB.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.RJ_2030
		/// <java-name>
		/// RJ_2030
		/// </java-name>
		[Register ("RJ_2030")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Rj2030 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("RJ_2030.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.RJ_2050
		/// <java-name>
		/// RJ_2050
		/// </java-name>
		[Register ("RJ_2050")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Rj2050 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("RJ_2050.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.RJ_2140
		/// <java-name>
		/// RJ_2140
		/// </java-name>
		[Register ("RJ_2140")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Rj2140 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("RJ_2140.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.RJ_2150
		/// <java-name>
		/// RJ_2150
		/// </java-name>
		[Register ("RJ_2150")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Rj2150 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("RJ_2150.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.RJ_3050
		/// <java-name>
		/// RJ_3050
		/// </java-name>
		[Register ("RJ_3050")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Rj3050 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("RJ_3050.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.RJ_3050Ai
		/// <java-name>
		/// RJ_3050Ai
		/// </java-name>
		[Register ("RJ_3050Ai")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel RJ3050Ai {
			get {
				// Another property that keeps its Java casing. The lookup string must keep the
				// underscore form even though the C# name drops it.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("RJ_3050Ai.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.RJ_3150
		/// <java-name>
		/// RJ_3150
		/// </java-name>
		[Register ("RJ_3150")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Rj3150 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("RJ_3150.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.RJ_3150Ai
		/// <java-name>
		/// RJ_3150Ai
		/// </java-name>
		[Register ("RJ_3150Ai")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel RJ3150Ai {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("RJ_3150Ai.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.RJ_4030
		/// <java-name>
		/// RJ_4030
		/// </java-name>
		[Register ("RJ_4030")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Rj4030 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("RJ_4030.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.RJ_4030Ai
		/// <java-name>
		/// RJ_4030Ai
		/// </java-name>
		[Register ("RJ_4030Ai")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel RJ4030Ai {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("RJ_4030Ai.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.RJ_4040
		/// <java-name>
		/// RJ_4040
		/// </java-name>
		[Register ("RJ_4040")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Rj4040 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("RJ_4040.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.RJ_4230B
		/// <java-name>
		/// RJ_4230B
		/// </java-name>
		[Register ("RJ_4230B")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Rj4230b {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("RJ_4230B.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.RJ_4250WB
		/// <java-name>
		/// RJ_4250WB
		/// </java-name>
		[Register ("RJ_4250WB")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Rj4250wb {
			get {
				// Any Java exception raised while reading the field is thrown in C# from this
				// getter. No fallback value is returned.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("RJ_4250WB.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.TD_2020
		/// <java-name>
		/// TD_2020
		/// </java-name>
		[Register ("TD_2020")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Td2020 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("TD_2020.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.TD_2120N
		/// <java-name>
		/// TD_2120N
		/// </java-name>
		[Register ("TD_2120N")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Td2120n {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("TD_2120N.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.TD_2130N
		/// <java-name>
		/// TD_2130N
		/// </java-name>
		[Register ("TD_2130N")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Td2130n {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("TD_2130N.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.TD_4000
		/// <java-name>
		/// TD_4000
		/// </java-name>
		[Register ("TD_4000")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Td4000 {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("TD_4000.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.TD_4100N
		/// <java-name>
		/// TD_4100N
		/// </java-name>
		[Register ("TD_4100N")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Td4100n {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("TD_4100N.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.TD_4410D
		/// <java-name>
		/// TD_4410D
		/// </java-name>
		[Register ("TD_4410D")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Td4410d {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("TD_4410D.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.TD_4420DN
		/// <java-name>
		/// TD_4420DN
		/// </java-name>
		[Register ("TD_4420DN")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Td4420dn {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("TD_4420DN.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.TD_4510D
		/// <java-name>
		/// TD_4510D
		/// </java-name>
		[Register ("TD_4510D")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Td4510d {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("TD_4510D.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.TD_4520DN
		/// <java-name>
		/// TD_4520DN
		/// </java-name>
		[Register ("TD_4520DN")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Td4520dn {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("TD_4520DN.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Java value constant: PrinterModel.TD_4550DNWB
		/// <java-name>
		/// TD_4550DNWB
		/// </java-name>
		[Register ("TD_4550DNWB")]
		public static global::Com.Brother.Sdk.Lmprinter.PrinterModel Td4550dnwb {
			get {
				// Last constant property; the static methods below are the only members that take
				// input or return more than one constant.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (_members.StaticFields.GetObjectValue ("TD_4550DNWB.Lcom/brother/sdk/lmprinter/PrinterModel;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='PrinterModel']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/brother/sdk/lmprinter/PrinterModel;", "")]
		public static unsafe global::Com.Brother.Sdk.Lmprinter.PrinterModel ValueOf (string name)
		{
			// Converts the C# string into a new Java string held as a local reference. A null name
			// gives a zero handle, which reaches Java's valueOf as null; Java rejects that with a
			// NullPointerException, which surfaces here as an exception.
			global::System.IntPtr native_name = global::Android.Runtime.JNIEnv.NewString (name);
			try {
				// Reserves one argument slot on the stack, matching the single String parameter in
				// the JNI signature. This stackalloc is why the method is declared unsafe. The
				// slot only has to last until the synchronous call below returns.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				// The key joins the Java method name and its JNI signature with a dot. The name
				// argument must match a Java constant exactly, case included, using the spelling
				// in the Register attributes rather than the C# property names. Java rejects any
				// other name with IllegalArgumentException, which reaches C# as an exception
				// before the next line runs.
				global::Java.Interop.JniObjectReference __result = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/brother/sdk/lmprinter/PrinterModel;", __args);
				// On success, GetObject takes over the returned local reference and wraps it. The
				// result refers to the same Java object that the matching property read would
				// return.
				return global::Java.Lang.Object.GetObject<global::Com.Brother.Sdk.Lmprinter.PrinterModel> (__result.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Runs on both success and failure, so the Java string made above is always
				// released. Without this, each call would leave a local reference behind until the
				// thread returns to Java, and the local reference table has limited room.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_name);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.brother.sdk.lmprinter']/class[@name='PrinterModel']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/brother/sdk/lmprinter/PrinterModel;", "")]
		public static unsafe global::Com.Brother.Sdk.Lmprinter.PrinterModel[] Values ()
		{
			// The Java values method takes no parameters, so null is passed for the argument
			// pointer. Java returns a new array of all constants in their declaration order.
			// JNIEnv.GetArray copies the elements into a new managed PrinterModel array, wrapping
			// each one, and TransferLocalRef releases the Java array reference afterwards. Each
			// call allocates its own array, so changing one affects no other caller. An empty enum
			// would simply give an empty array.
			return (global::Com.Brother.Sdk.Lmprinter.PrinterModel[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/brother/sdk/lmprinter/PrinterModel;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Brother.Sdk.Lmprinter.PrinterModel));
		}

	}
}
