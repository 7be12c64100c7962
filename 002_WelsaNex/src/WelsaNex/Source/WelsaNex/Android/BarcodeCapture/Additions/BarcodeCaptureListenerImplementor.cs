/*
 * Adapts the barcode capture listener interface into two .NET delegate fields. Each scan or
 * session-update callback is wrapped in one BarcodeCaptureEventArgs and passed to the matching
 * handler along with the stored sender. Handlers are assigned after construction, and IsEmpty
 * reports whether any are still attached.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views; 
using Android.Widget;
using Evsanix.DataCapture.Core.Additions;
using Evsanix.DataCapture.Core.Data;

namespace Evsanix.DataCapture.Barcode.Capture
{
    internal sealed class BarcodeCaptureListenerImplementor : Java.Lang.Object, IBarcodeCaptureListener
    {
        /// <summary>
        /// Passed as the sender argument to every handler; it is set once in the constructor from
        /// the value ArgumentValidation.RequireNotNull returns.
        /// </summary>
        private readonly object sender;
        
        public EventHandler<BarcodeCaptureEventArgs> OnBarcodeScannedHandler;
        public EventHandler<BarcodeCaptureEventArgs> OnSessionUpdatedHandler;

        public BarcodeCaptureListenerImplementor(object sender)
        {
            this.sender = ArgumentValidation.RequireNotNull(sender, "sender");
        }

        public void OnBarcodeScanned(BarcodeCapture barcodeCapture, BarcodeCaptureSession session,
                                     IFrameData frameData)
        {
            // The null-conditional call reads the field once, so when no handler is attached no
            // event args are allocated and nothing runs.
            OnBarcodeScannedHandler?.Invoke(sender, new BarcodeCaptureEventArgs(barcodeCapture, session, frameData));
        }

        public void OnSessionUpdated(BarcodeCapture barcodeCapture, BarcodeCaptureSession session,
                                     IFrameData frameData)
        {
            OnSessionUpdatedHandler?.Invoke(sender, new BarcodeCaptureEventArgs(barcodeCapture, session, frameData));
        }

        public void OnObservationStarted(BarcodeCapture barcodeCapture) { }
        public void OnObservationStopped(BarcodeCapture barcodeCapture) { }

        /// <summary>
        /// Returns true only when both handler fields are null; passing a null value throws
        /// NullReferenceException.
        /// </summary>
        internal static bool IsEmpty(BarcodeCaptureListenerImplementor value)
        {
            return value.OnBarcodeScannedHandler == null &&
                   value.OnSessionUpdatedHandler == null;
        }
    }
}
