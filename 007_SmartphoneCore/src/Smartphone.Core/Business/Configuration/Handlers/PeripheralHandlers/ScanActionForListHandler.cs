/*
 * Handles a barcode scan on a list page by matching the code against items in the JArray bound to
 * the first visible DynamicListControl. The previous scan is kept in the process's
 * CurrentPageState so that a repeat of the same code can be told apart from a fresh scan. A
 * matched item is removed, opened for editing, or left alone, depending on DoubleScan and
 * SingleScanExistingItem. An unmatched code can start ProcessToStartOnAddOrEdit. The base
 * ScanActionHandler calls this only for non-empty barcodes, after it has written the scan type and
 * barcode properties.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Framework;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public class ScanActionForListHandler : ScanActionHandler
    {
        public enum DoubleScanBehaviour
        {
            Ignore,
            Delete
        }

        public enum SingleScanExistingItemBehavior
        {
            Ignore = 0,
            Edit = 2
        }

        public ScanActionForListHandler()
        {
            // Unmatched barcodes start the add process unless configuration turns this off. Both
            // behaviour enums default to Ignore, because Ignore is their zero member.
            AllowAddOnUnknownScan = true;
        }

        public string PropertyName { get; set; }

        public bool AllowAddOnUnknownScan { get; set; }

        public string ProcessToStartOnAddOrEdit { get; set; }

        public SingleScanExistingItemBehavior SingleScanExistingItem { get; set; }

        public DoubleScanBehaviour DoubleScan { get; set; }

        protected override Task<bool> ProcessBarcodeScan(BarcodeData barcodeData, EvaluationContext context)
        {
            var process = context.CurrentProcess as IProcess;
            if (process == null)
            {
                return Task.FromResult(false);
            }

            if (string.IsNullOrEmpty(PropertyName))
            {
                throw new InvalidOperationException("PropertyName must be populated");
            }

            string lastBarcodeScan = null;
            if (process.CurrentPageState.TryGetValue("LastBarcodeScan", out var lastBarcodeScanObject))
            {
                lastBarcodeScan = lastBarcodeScanObject as string;
            }

            // A scan counts as double only when it equals the stored previous scan. The stored
            // value is updated before any branch, so the next scan is compared against this one.
            var doubleScan = lastBarcodeScan == barcodeData.Barcode;
            process.CurrentPageState["LastBarcodeScan"] = barcodeData.Barcode;

            if (doubleScan && DoubleScan == DoubleScanBehaviour.Ignore)
            {
                // Clearing the stored scan makes a third identical scan count as fresh. With
                // Ignore, scanning A, A, A processes the first, ignores the second and processes
                // the third again.
                process.CurrentPageState["LastBarcodeScan"] = null;
                return Task.FromResult(true);
            }

            // Find the control with a binding to a collection property.
            var controls = process.VisibleControlSet(Device.Orientation.Current).OfType<DynamicListControl>().FirstOrDefault();
            if (controls != null)
            {
                var jarray = process.PropertyBag[controls.MetadataProperty] as JArray;
                // Compares each item's PropertyName value with the barcode as strings. A missing
                // JArray gives a null item, so the scan falls into the add branch.
                var item = jarray?.Values<JObject>().ToList().FirstOrDefault(entry => entry.Value<string>(PropertyName) == barcodeData.Barcode);

                if (item != null)
                {
                    if (DoubleScan == DoubleScanBehaviour.Delete && doubleScan)
                    {
                        jarray.Remove(item);
                        process.PropertyBag.NotifyPropertyChange(controls.MetadataProperty);
                    }
                    else if (SingleScanExistingItem == SingleScanExistingItemBehavior.Edit)
                    {
                        // SFA-3104 - Nullifying 'passedIn' parameter to ensure that it is not used on page load where new item is created, because passedIn parameter 
                        // has already been used to create this IProcess (in order to display variables at the point of scanning). Accepting the passedIn parameter
                        // once more at this stage would over-write the passedIn CurrentObject with possibly unchanged (old) properties.
                        process.PushProcess(ProcessToStartOnAddOrEdit, item);
                    }
                }
                else if (AllowAddOnUnknownScan)
                {
                    process.PushProcess(ProcessToStartOnAddOrEdit);
                }
            }

            return Task.FromResult(true);
        }
    }
}
