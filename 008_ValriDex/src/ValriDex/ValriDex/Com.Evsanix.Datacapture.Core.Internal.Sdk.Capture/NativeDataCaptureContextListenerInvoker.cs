/*
 * Lets managed code call a Java listener object that has no managed implementation of its own.
 * Each callback of NativeDataCaptureContextListener is overridden and forwarded to the Java method
 * of the same name. The arguments are packed into a stack-allocated JNI argument array, with null
 * wrappers becoming IntPtr.Zero. The method is then invoked through _members by name and
 * signature, and each wrapper is kept alive until the call returns. Nothing is stored between
 * calls.
 */
using System;
using Android.Runtime;
using Java.Interop;

using Com.Evsanix.Datacapture.Core.Internal.Module.Source;
using Com.Evsanix.Datacapture.Core.Internal.Sdk.Common;

namespace Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture
{
    /// <summary>
    /// Bound to the Java listener class itself; no Java wrapper class is produced for this type.
    /// </summary>
    [global::Android.Runtime.Register ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextListener", DoNotGenerateAcw=true)]
    internal class NativeDataCaptureContextListenerInvoker : global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContextListener {
        /// <summary>
        /// Wraps an existing Java listener reference. The transfer value says whether this object
        /// takes over that reference.
        /// </summary>
        public NativeDataCaptureContextListenerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
        {
        }
        
        /// <summary>
        /// Looks up methods on the Java listener class. typeof ties these lookups to this invoker
        /// rather than to its base.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContextListener", typeof (NativeDataCaptureContextListenerInvoker));
        
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }
        
        /// <summary>
        /// Reports this invoker's type to the runtime, which uses it when deciding how to dispatch
        /// calls for this object.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }
        
        /// <summary>
        /// Forwards to the Java method onFrameSourceChanged(context, source). A null argument
        /// reaches Java as null.
        /// </summary>
        [global::Android.Runtime.Register ("onFrameSourceChanged", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;Lcom/evsanix/datacapture/core/internal/module/source/NativeFrameSource;)V", "GetOnFrameSourceChanged_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_module_source_NativeFrameSource_Handler")]
        public override unsafe void OnFrameSourceChanged (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext? p0, global::Com.Evsanix.Datacapture.Core.Internal.Module.Source.NativeFrameSource? p1)
        {
            try {
                // Two arguments need two slots. stackalloc keeps the array on the stack for this
                // call only.
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                // The cast to Java.Lang.Object gives access to the wrapper's JNI handle. A null
                // wrapper becomes IntPtr.Zero.
                __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                __args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
                // InvokeAbstractVoidMethod dispatches virtually, so the Java object's own
                // implementation runs. The key is the method name and JNI signature joined by a
                // dot, and it must match the Java method exactly.
                _members.InstanceMethods.InvokeAbstractVoidMethod ("onFrameSourceChanged.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;Lcom/evsanix/datacapture/core/internal/module/source/NativeFrameSource;)V", this, __args);
            } finally {
                // Keeps each wrapper reachable until the Java call returns, so collection cannot
                // release its handle while Java still uses it. Doing this in finally means it
                // holds even when the call throws.
                GC.KeepAlive (p0);
                GC.KeepAlive (p1);
            }
        }
        
        /// <summary>
        /// Same pattern for onModeAdded, with the mode passed as the second argument.
        /// </summary>
        [global::Android.Runtime.Register ("onModeAdded", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode;)V", "GetOnModeAdded_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureMode_Handler")]
        public override unsafe void OnModeAdded (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext? p0, global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode? p1)
        {
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                __args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
                _members.InstanceMethods.InvokeAbstractVoidMethod ("onModeAdded.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode;)V", this, __args);
            } finally {
                GC.KeepAlive (p0);
                GC.KeepAlive (p1);
            }
        }
        
        /// <summary>
        /// Mirror of OnModeAdded for removal; only the Java method name differs.
        /// </summary>
        [global::Android.Runtime.Register ("onModeRemoved", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode;)V", "GetOnModeRemoved_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureMode_Handler")]
        public override unsafe void OnModeRemoved (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext? p0, global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureMode? p1)
        {
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                __args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
                _members.InstanceMethods.InvokeAbstractVoidMethod ("onModeRemoved.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureMode;)V", this, __args);
            } finally {
                GC.KeepAlive (p0);
                GC.KeepAlive (p1);
            }
        }
        
        /// <summary>
        /// This callback takes a single argument, so the array has one slot.
        /// </summary>
        [global::Android.Runtime.Register ("onObservationStarted", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;)V", "GetOnObservationStarted_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Handler")]
        public override unsafe void OnObservationStarted (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext? p0)
        {
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                _members.InstanceMethods.InvokeAbstractVoidMethod ("onObservationStarted.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;)V", this, __args);
            } finally {
                GC.KeepAlive (p0);
            }
        }
        
        /// <summary>
        /// Same flow as OnObservationStarted, but calls onObservationStopped.
        /// </summary>
        [global::Android.Runtime.Register ("onObservationStopped", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;)V", "GetOnObservationStopped_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Handler")]
        public override unsafe void OnObservationStopped (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext? p0)
        {
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                _members.InstanceMethods.InvokeAbstractVoidMethod ("onObservationStopped.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;)V", this, __args);
            } finally {
                GC.KeepAlive (p0);
            }
        }
        
        /// <summary>
        /// The second argument is the context status object, passed by its handle like the others.
        /// </summary>
        [global::Android.Runtime.Register ("onStatusChanged", "(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;Lcom/evsanix/datacapture/core/internal/sdk/common/NativeContextStatus;)V", "GetOnStatusChanged_Lcom_evsanix_datacapture_core_internal_sdk_capture_NativeDataCaptureContext_Lcom_evsanix_datacapture_core_internal_sdk_common_NativeContextStatus_Handler")]
        public override unsafe void OnStatusChanged (global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Capture.NativeDataCaptureContext? p0, global::Com.Evsanix.Datacapture.Core.Internal.Sdk.Common.NativeContextStatus? p1)
        {
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                __args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
                _members.InstanceMethods.InvokeAbstractVoidMethod ("onStatusChanged.(Lcom/evsanix/datacapture/core/internal/sdk/capture/NativeDataCaptureContext;Lcom/evsanix/datacapture/core/internal/sdk/common/NativeContextStatus;)V", this, __args);
            } finally {
                GC.KeepAlive (p0);
                GC.KeepAlive (p1);
            }
        }
    }
}
