using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Device.Scanning
{
    /// <summary>
    /// Handles buffering barcodes to process
    /// </summary>
    public class BarcodeScanManager
    {
        /// <summary>
        /// Static, so the queue and sending flag of every instance are guarded by one shared lock.
        /// </summary>
        public static readonly object syncObject = new object();
        private Queue<BarcodeData> Scans { get; set; }
        private bool isSending;

        /// <inheritdoc />
        public BarcodeScanManager()
        {
            Scans = new Queue<BarcodeData>();
        }

        /// <summary>
        /// Register a scaned barcode
        /// </summary>
        /// <param name="e"></param>
        public void RegisterScan(BarcodeReadEventArgs e)
        {
            // when a new scan comes in. add the scan to the list of scans then send it to be processed.
            lock (syncObject)
            {
                // Scans are queued first so one arriving during a send is picked up by the
                // follow-up call.
                Scans.Enqueue(new BarcodeData(e.Barcode) { ScanType = ScanType.Scanned });
            }
            // because this COULD be out of order. if we are waiting for a response we can just call send scan again.
            SendScan();
        }

        /// <summary>
        /// Send any buffered scans that are buffered
        /// </summary>
        public void SendScan()
        {
            // do this within a task instead. if the response from the sending of the action comes before the 
            // task completion, we could see the deadlock.
            lock (syncObject)
            {
                // Only one send task runs at a time. Later calls return and rely on that task
                // calling SendScan again.
                if (isSending)
                    return;
                isSending = true;
            }
            // Each task sends at most one scan, and ProcessEvent runs outside the lock.
            Task.Run(() =>
            {
                try
                {
                var dfManager = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                BarcodeData scan = null;
                lock (syncObject)
                {
                    // take a scan off the list.
                    if(Scans.Any())
                        scan = Scans.Dequeue();
                }
                // if we took a scan, then send it off.
                if (scan != null)
                {
                    dfManager.ProcessEvent(new DynamicFormAction(ActionType.BarcodeScanned) {Data = scan});
                }
                }
                finally
                {
                    lock (syncObject)
                    {
                        // Cleared even when ProcessEvent throws, so later scans are not blocked.
                        isSending = false;
                    }
                }

                // if there are more scans, repeat
                if (Scans.Any())
                    SendScan();
            });
        }
    }
}
