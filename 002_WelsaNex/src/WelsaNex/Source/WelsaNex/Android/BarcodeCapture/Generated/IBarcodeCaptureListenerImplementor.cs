/*
 * Bridges the Java barcode capture listener to .NET handlers. The Register attribute ties the
 * class to a Java peer type, and the constructor creates that Java object through JNI. Each of the
 * four callbacks wraps its arguments in the matching EventArgs type and calls its handler field
 * with the stored sender. Handlers are attached by assigning or combining the public delegate
 * fields, and __IsEmpty reports when all four are cleared.
 */
using System;
using Android.Runtime;

namespace Evsanix.DataCapture.Barcode.Capture
{
    /// <summary>
    /// The registered name must match the class name that the constructor passes to
    /// StartCreateInstance, since both refer to the same Java peer.
    /// </summary>
    [Register("mono/com/evsanix/datacapture/barcode/capture/BarcodeCaptureListenerImplementor")]
    internal sealed class IBarcodeCaptureListenerImplementor : global::Java.Lang.Object, global::Evsanix.DataCapture.Barcode.Capture.IBarcodeCaptureListener
    {
        /// <summary>
        /// Stored as given, so handlers may receive a null sender.
        /// </summary>
        private object sender;
        public EventHandler<global::Evsanix.DataCapture.Barcode.Capture.BarcodeScannedEventArgs> OnBarcodeScannedHandler;
        public EventHandler<global::Evsanix.DataCapture.Barcode.Capture.ObservationStartedEventArgs> OnObservationStartedHandler;
        public EventHandler<global::Evsanix.DataCapture.Barcode.Capture.ObservationStoppedEventArgs> OnObservationStoppedHandler;
        public EventHandler<global::Evsanix.DataCapture.Barcode.Capture.SessionUpdatedEventArgs> OnSessionUpdatedHandler;

        /// <summary>
        /// StartCreateInstance with the "()V" no-argument JNI signature yields a local reference to
        /// a new Java object, and TransferLocalRef hands ownership of that reference to this
        /// managed wrapper.
        /// </summary>
        public IBarcodeCaptureListenerImplementor(object sender) : base(
            global::Android.Runtime.JNIEnv.StartCreateInstance("mono/com/evsanix/datacapture/barcode/capture/BarcodeCaptureListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
        {
            // FinishCreateInstance runs the Java constructor on the handle, so it can only happen
            // after the base constructor has bound that handle.
            global::Android.Runtime.JNIEnv.FinishCreateInstance(((global::Java.Lang.Object)this).Handle, "()V");
            this.sender = sender;
        }

        public void OnBarcodeScanned(global::Evsanix.DataCapture.Barcode.Capture.BarcodeCapture barcodeCapture, global::Evsanix.DataCapture.Barcode.Capture.BarcodeCaptureSession session, global::Evsanix.DataCapture.Core.Data.IFrameData frameData)
        {
            // Copying the field into a local before the null check keeps the checked delegate and
            // the invoked delegate the same, even if another thread clears the field in between.
            EventHandler<global::Evsanix.DataCapture.Barcode.Capture.BarcodeScannedEventArgs> __h = OnBarcodeScannedHandler;
            if (__h != null)
                __h(this.sender, new global::Evsanix.DataCapture.Barcode.Capture.BarcodeScannedEventArgs(barcodeCapture, session, frameData));
        }

        public void OnObservationStarted(global::Evsanix.DataCapture.Barcode.Capture.BarcodeCapture barcodeCapture)
        {
            EventHandler<global::Evsanix.DataCapture.Barcode.Capture.ObservationStartedEventArgs> __h = OnObservationStartedHandler;
            if (__h != null)
                __h(this.sender, new global::Evsanix.DataCapture.Barcode.Capture.ObservationStartedEventArgs(barcodeCapture));
        }

        public void OnObservationStopped(global::Evsanix.DataCapture.Barcode.Capture.BarcodeCapture barcodeCapture)
        {
            EventHandler<global::Evsanix.DataCapture.Barcode.Capture.ObservationStoppedEventArgs> __h = OnObservationStoppedHandler;
            if (__h != null)
                __h(this.sender, new global::Evsanix.DataCapture.Barcode.Capture.ObservationStoppedEventArgs(barcodeCapture));
        }

        public void OnSessionUpdated(global::Evsanix.DataCapture.Barcode.Capture.BarcodeCapture barcodeCapture, global::Evsanix.DataCapture.Barcode.Capture.BarcodeCaptureSession session, global::Evsanix.DataCapture.Core.Data.IFrameData frameData)
        {
            EventHandler<global::Evsanix.DataCapture.Barcode.Capture.SessionUpdatedEventArgs> __h = OnSessionUpdatedHandler;
            if (__h != null)
                __h(this.sender, new global::Evsanix.DataCapture.Barcode.Capture.SessionUpdatedEventArgs(barcodeCapture, session, frameData));
        }

        /// <summary>
        /// Returns true only when all four handler fields are null; value itself must not be null.
        /// </summary>
        internal static bool __IsEmpty(IBarcodeCaptureListenerImplementor value)
        {
            return value.OnBarcodeScannedHandler == null && value.OnObservationStartedHandler == null && value.OnObservationStoppedHandler == null && value.OnSessionUpdatedHandler == null;
        }
    }

}
