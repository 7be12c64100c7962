/*
 * Adds C#-style members on top of the JNI binding: a Task-returning settings update, a static
 * camera-settings property, JSON factories that rethrow any failure as ArgumentException, and two
 * events. Both events share one listener implementor, which the class holds through a weak
 * reference. Dispose unregisters that implementor from the Java object.
 */
using System;
using System.Threading.Tasks;
using Android.Runtime;
using Java.Interop;
using Evsanix.DataCapture.Core.Additions;
using Evsanix.DataCapture.Core.Common.Geometry;
using Evsanix.DataCapture.Core.Capture;
using Evsanix.DataCapture.Core.Source;
using Evsanix.DataCapture.Barcode.Feedback;
using ArgumentException = System.ArgumentException;
using EventHandler = System.EventHandler;

namespace Evsanix.DataCapture.Barcode.Capture
{
    public sealed unsafe partial class BarcodeCapture : IDataCaptureMode
    {
        /// <summary>
        /// Turns the callback API into a Task. The Runnable lambda completes the task source when
        /// Java invokes it, so the Task finishes only on that callback; if Java never runs it, the
        /// Task never completes. The bool result carries no meaning.
        /// </summary>
        public Task ApplySettingsAsync(BarcodeCaptureSettings settings)
        {
            var taskSource = new TaskCompletionSource<bool>();
            ApplySettingsInternal(settings, new Runnable(() => taskSource.SetResult(true)));
            return taskSource.Task;
        }

        /// <summary>
        /// Both events pass this same field, so BarcodeScanned and SessionUpdated share one
        /// implementor. Because the reference is weak, this field alone does not keep the
        /// implementor alive.
        /// </summary>
        private WeakReference weak_implementor_BarcodeCaptureListener;

        /// <summary>
        /// Every read of this property makes a new JNI call.
        /// </summary>
        public static CameraSettings RecommendedCameraSettings => CreateRecommendedCameraSettingsInternal();

        public static BarcodeCapture FromJson(DataCaptureContext dataCaptureContext, string jsonData)
        {
            try
            {
                return FromJsonInternal(dataCaptureContext, jsonData);
            }
            catch (Exception e)
            {
                // Any exception from the Java call is rethrown as ArgumentException, keeping the
                // message and the original as the inner exception.
                throw new ArgumentException(e.Message, e);
            }
        }

        public void UpdateFromJson(string jsonData)
        {
            try
            {
                UpdateFromJsonInternal(jsonData);
            }
            catch (Exception e)
            {
                throw new ArgumentException(e.Message, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Runs only on explicit disposal: if the implementor is still alive, it is
                // unregistered from Java. base.Dispose comes after this because RemoveListener
                // still needs this object's handle.
                if (weak_implementor_BarcodeCaptureListener != null && weak_implementor_BarcodeCaptureListener.Target != null)
                    RemoveListener(weak_implementor_BarcodeCaptureListener.Target as IBarcodeCaptureListener);

            }
            base.Dispose(disposing);
        }
        #region - BarcodeCaptureListener
        public event EventHandler<BarcodeCaptureEventArgs> BarcodeScanned
        {
            add
            {
                // Passes the shared weak reference, the implementor factory and AddListener,
                // together with the step that attaches value to the scan handler.
                EventHelper.AddEventHandler<IBarcodeCaptureListener, BarcodeCaptureListenerImplementor>(
                    ref weak_implementor_BarcodeCaptureListener,
                    CreateBarcodeCaptureListenerImplementor,
                    AddListener,
                    __h => __h.OnBarcodeScannedHandler += value);
            }

            remove
            {
                // Passes the implementor's IsEmpty test and a RemoveListener callback, together
                // with the step that detaches value.
                EventHelper.RemoveEventHandler<IBarcodeCaptureListener, BarcodeCaptureListenerImplementor>(
                    ref weak_implementor_BarcodeCaptureListener,
                    BarcodeCaptureListenerImplementor.IsEmpty,
                    __v => RemoveListener(__v),
                    __h => __h.OnBarcodeScannedHandler -= value);
            }
        }

        /// <summary>
        /// Same pattern as BarcodeScanned, but wired to the session-updated handler on the same
        /// shared implementor.
        /// </summary>
        public event EventHandler<BarcodeCaptureEventArgs> SessionUpdated
        {
            add
            {
                EventHelper.AddEventHandler<IBarcodeCaptureListener, BarcodeCaptureListenerImplementor>(
                    ref weak_implementor_BarcodeCaptureListener,
                    CreateBarcodeCaptureListenerImplementor,
                    AddListener,
                    __h => __h.OnSessionUpdatedHandler += value);
            }

            remove
            {
                EventHelper.RemoveEventHandler<IBarcodeCaptureListener, BarcodeCaptureListenerImplementor>(
                    ref weak_implementor_BarcodeCaptureListener,
                    BarcodeCaptureListenerImplementor.IsEmpty,
                    __v => RemoveListener(__v),
                    __h => __h.OnSessionUpdatedHandler -= value);
            }
        }

        /// <summary>
        /// Factory given to EventHelper; binds each new implementor to this capture instance.
        /// </summary>
        private BarcodeCaptureListenerImplementor CreateBarcodeCaptureListenerImplementor()
        {
            return new BarcodeCaptureListenerImplementor(this);
        }

        #endregion
    }
}
