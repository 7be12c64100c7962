/*
 * Starts NFC tag reads and writes by handing a dispatch task to the foreground dispatch provider
 * and returning that task's pending result. Both operations first check that the device has an NFC
 * adapter, showing a message if it does not. They then check that NFC is enabled, opening the
 * system NFC settings if it is off. In either failing case the returned task is already complete
 * with null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Nfc;
using Android.Provider;
using Android.Views;
using Smartphone.App.Android.Business.Tasks;
using Smartphone.App.Android.UI.Activities;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.App.Android.Business.Providers
{
    public class AndroidNfcProvider : INfcProvider
    {
        private NfcAdapter _adapter;
        private Context _context;
        public string Content { get; set; }

        public AndroidNfcProvider(Context context)
        {
            // Null when the device has no NFC hardware, which is the case IsNfcSupported tests.
            _adapter = NfcAdapter.GetDefaultAdapter(context);
            _context = context;
        }

        public Task<string> ReadTag()
        {
            if(!IsNfcSupported())
            {
                return Task.FromResult<string>(null);
            }

            if(!_adapter.IsEnabled)
            {
                EnableNfcSettings(_context);

                // Returns at once after opening settings; the caller must retry once the user has
                // turned NFC on.
                return Task.FromResult<string>(null);
            }

            // A read carries empty content, while WriteTag passes the text to be written.
            var dispatchTask = new NfcDispatchTask(isWriteOperation: false, content: string.Empty);

            var foregrounProvider = ServiceRegistry.RequestInstance<ForegroundDispatchProvider>();

            foregrounProvider.RegisterTask(dispatchTask);

            // Nothing is awaited here; the caller's task finishes when the dispatch task's
            // completion source is set.
            return dispatchTask.RecordTaskCompletionSource.Task;
        }

        public Task<string> WriteTag(string content)
        {
            if(!IsNfcSupported())
            {
                return Task.FromResult<string>(null);
            }

            if(!_adapter.IsEnabled)
            {
                EnableNfcSettings(_context);

                return Task.FromResult<string>(null);
            }

            var dispatchTask = new NfcDispatchTask(isWriteOperation: true, content: content);

            var foregrounProvider = ServiceRegistry.RequestInstance<ForegroundDispatchProvider>();

            foregrounProvider.RegisterTask(dispatchTask);

            return dispatchTask.RecordTaskCompletionSource.Task;
        }

        private bool IsNfcSupported()
        {
            if (_adapter == null)
            {
                var ns = ServiceRegistry.RequestService<INotificationService>();
                // Shows the not-supported notice with the current OK label as the only button.
                ns.ShowMessage(LocaleHelper.GetMessage(new List<DynamicControlMessage>() { 
                    new DynamicControlMessage() { Caption = "NFC not supported", Message = "NFC is not supported on this device."}
                }), DynamicControlHelpers.CurrentLabel(SystemMessages.OKLabel), null, null, false);
                return false;
            }

            return true;
        }

        private void EnableNfcSettings(Context context)
        {
            // Checked again here so that settings open only while NFC is still off.
            if(!_adapter.IsEnabled)
            {
                var intent = new Intent(global::Android.Provider.Settings.ActionNfcSettings);
                context.StartActivity(intent);
            }
        }
    }
}
