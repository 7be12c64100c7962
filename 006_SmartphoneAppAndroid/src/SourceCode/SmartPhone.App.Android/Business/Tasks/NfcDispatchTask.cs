/*
 * Reads or writes a single NFC tag for an awaiting caller through Android's foreground dispatch.
 * StartDispatch registers the activity for NDEF, tech and tag intents. Matching intents arrive in
 * Handle, which writes _content or reads the first record, depending on the mode chosen at
 * construction. The outcome goes to RecordTaskCompletionSource through TrySetResult, so only the
 * first value set reaches the awaiter. CancelDispatch unregisters the activity and can complete
 * the task with null.
 */
using Android.Nfc;
using Android.Nfc.Tech;
using Smartphone.Core.Framework.Logging;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Tasks
{
    public class NfcDispatchTask : IDispatchTask
    {
        private NfcAdapter _adapter;
        private bool _isWriteOperation;
        private string _content;

        /// <summary>
        /// Completes with the text written or read, or with null on cancellation or failure.
        /// </summary>
        public TaskCompletionSource<string> RecordTaskCompletionSource;

        public NfcDispatchTask(bool isWriteOperation, string content)
        {
            _isWriteOperation = isWriteOperation;
            _content = content;
            RecordTaskCompletionSource = new TaskCompletionSource<string>();
        }

        public bool IsLongRunning => false;

        /// <summary>
        /// Foreground dispatch must be enabled while the activity is in the foreground, and
        /// EnableDispatch re-runs this for that purpose. The NDEF filter accepts any MIME type, and
        /// a null tech list means no tech restriction.
        /// </summary>
        public void StartDispatch(Activity context)
        {
            _adapter = NfcAdapter.GetDefaultAdapter(context);
            IntentFilter ndef = new IntentFilter(NfcAdapter.ActionNdefDiscovered);
            ndef.AddDataType("*/*");
            IntentFilter techDetected = new IntentFilter(NfcAdapter.ActionTechDiscovered);
            IntentFilter tagDetected = new IntentFilter(NfcAdapter.ActionTagDiscovered);
            IntentFilter[] filters = new IntentFilter[] { ndef, techDetected, tagDetected };

            // The PendingIntent targets the activity's own class with SingleTop, so a tag delivers
            // its intent to the running instance instead of starting a new one.
            Intent i = new Intent(context, context.GetType());

            i.AddFlags(ActivityFlags.SingleTop);

            var pi = PendingIntent.GetActivity(context, 0, i, 0);

            _adapter.EnableForegroundDispatch(context, pi, filters, null);
        }

        /// <summary>
        /// With cancelTask set, the awaiter receives null before dispatch is disabled. _adapter
        /// must already be set by StartDispatch.
        /// </summary>
        public void CancelDispatch(Activity context, bool cancelTask)
        {
            if (cancelTask)
            {
                SetRecordResult(null);
            }

            _adapter.DisableForegroundDispatch(context);
        }

        public void EnableDispatch(Activity context)
        {
            StartDispatch(context);
        }

        public bool CanHandle(Intent intent)
        {
            return intent.Action == "android.nfc.action.NDEF_DISCOVERED" || intent.Action == "android.nfc.action.TECH_DISCOVERED" || intent.Action == "android.nfc.action.TAG_DISCOVERED";
        }

        /// <summary>
        /// Always returns true, whatever the tag operation produced.
        /// </summary>
        public bool Handle(Intent intent, Activity a)
        {
            if (_isWriteOperation)
            {
                WriteTag(intent);
            }
            else
            {
                ReadTag(intent);
            }

            return true;
        }

        /// <summary>
        /// Does nothing without a tag extra or with empty content, leaving the task pending. It
        /// writes to an NDEF tag, or formats an NdefFormatable tag with the message, and otherwise
        /// sets null. An exception from Connect or Format leaves the method after Close is
        /// attempted, without setting a result here.
        /// </summary>
        private void WriteTag(Intent intent)
        {
            if (intent.GetParcelableExtra(NfcAdapter.ExtraTag) is global::Android.Nfc.Tag tag && !string.IsNullOrEmpty(_content))
            {
                // Encoding.ASCII replaces each non-ASCII character with '?'.
                byte[] contents = Encoding.ASCII.GetBytes(_content);
                byte[] mimeBytes = Encoding.ASCII.GetBytes("text/plain");
                // A well-known record whose type field holds the ASCII bytes of "text/plain", with
                // an empty id and the content as payload.
                NdefRecord record = new NdefRecord(NdefRecord.TnfWellKnown, mimeBytes, (new byte[] { }), contents);
                NdefMessage message = new NdefMessage(new NdefRecord[] { record });

                global::Android.Nfc.Tech.Ndef ndef = global::Android.Nfc.Tech.Ndef.Get(tag);
                if (ndef != null && ndef.IsWritable)
                {
                    try
                    {
                        ndef.Connect();
                        ndef.WriteNdefMessage(message);
                        ndef.Close();
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        ExceptionHandler.ProcessException(ex);
                        SetRecordResult(null);
                    }
                }
                else
                {
                    var ndefFormat = global::Android.Nfc.Tech.NdefFormatable.Get(tag);
                    if (ndefFormat != null)
                    {
                        try
                        {
                            ndefFormat.Connect();
                            ndefFormat.Format(message);
                        }
                        finally
                        {
                            try
                            {
                                ndefFormat.Close();
                            }
                            catch (Java.Lang.Exception ex)
                            {
                                ExceptionHandler.ProcessException(ex);
                            }
                        }
                    }
                    else
                    {
                        SetRecordResult(null);
                    }
                }

                // Because TrySetResult keeps the first value, _content reaches the awaiter only if
                // no null was set above.
                SetRecordResult(_content);
            }
        }

        public void SetRecordResult(string result)
        {
            RecordTaskCompletionSource.TrySetResult(result);
        }

        /// <summary>
        /// With a tag present, the task completes either with the first record's payload or with an
        /// empty string when no NDEF messages exist or the record is not TNF 1 (well-known).
        /// Without a tag extra, nothing is set.
        /// </summary>
        private void ReadTag(Intent intent)
        {
            if (intent.GetParcelableExtra(NfcAdapter.ExtraTag) is global::Android.Nfc.Tag tag)
            {
                var content = string.Empty;

                var rawMessages = intent.GetParcelableArrayExtra(NfcAdapter.ExtraNdefMessages);
                if (rawMessages != null)
                {
                    // Only the first record of the first message is read.
                    var record = ((NdefMessage)rawMessages[0]).GetRecords()[0];
                    if (record?.Tnf == 1)
                    {
                        // The whole payload is decoded as ASCII.
                        content = Encoding.ASCII.GetString(record.GetPayload());
                    }
                }

                SetRecordResult(content);
            }
        }

        /// <summary>
        /// Builds a text report with the tag ID, its technologies, and details for Mifare Classic
        /// or Ultralight. Example output for the ID line: "ID (hex): 04-A2-1B".
        /// </summary>
        private string DumpTagData(global::Android.Nfc.Tag tag)
        {
            StringBuilder sb = new StringBuilder();
            byte[] id = tag.GetId();
            sb.Append("ID (hex): ").AppendLine(BitConverter.ToString(id));

            var prefix = "android.nfc.tech.";
            sb.Append("Technologies: ");
            var length = tag.GetTechList().Length;
            for (int i = 0; i < length; i++)
            {
                // Strips the "android.nfc.tech." prefix, so "android.nfc.tech.NfcA" becomes
                // "NfcA".
                sb.Append(tag.GetTechList().ElementAt(i).Substring(prefix.Length));
                if (i < length - 1)
                    sb.Append(", ");
            }

            foreach (string x in tag.GetTechList())
            {
                // Lowercasing makes the binding's type name, Android.Nfc.Tech.MifareClassic, match
                // the Java name android.nfc.tech.MifareClassic.
                if (x.ToLower().Equals(typeof(MifareClassic).FullName.ToLower()))
                {
                    sb.AppendLine();
                    string type = "UnKnown";
                    try
                    {
                        var mifareClassicTag = (MifareClassic)MifareClassic.Get(tag);
                        switch (mifareClassicTag.Type)
                        {
                            case MifareClassicType.Classic:
                                type = "Classic";
                                break;
                            case MifareClassicType.Plus:
                                type = "Plus";
                                break;
                            case MifareClassicType.Pro:
                                type = "Pro";
                                break;
                        }

                        sb.AppendFormat("Mifare Classic type: {0}", type);
                        sb.AppendLine();
                        // Integer division: for example, 1024 bytes gives 1KB and 4096 gives 4KB.
                        sb.AppendFormat("Mifare size: {0}KB", mifareClassicTag.Size / 1024);
                        sb.AppendLine();
                        sb.AppendFormat("Mifare sectors: {0}", mifareClassicTag.SectorCount);
                        sb.AppendLine();
                        sb.AppendFormat("Mifare blocks: {0}", mifareClassicTag.BlockCount);
                        sb.AppendLine();
                    }
                    catch (System.Exception e)
                    {
                        sb.AppendFormat("Mifare classic error: {0}", e.Message);
                    }
                }

                if (x.ToLower().Equals(typeof(MifareUltralight).FullName.ToLower()))
                {
                    sb.AppendLine();
                    // Unlike the Classic branch, an exception here is not caught and leaves the
                    // method.
                    var mifareUlTag = (MifareUltralight)MifareUltralight.Get(tag);
                    string type = "Unknown";
                    switch (mifareUlTag.Type)
                    {
                        case MifareUltralightType.Ultralight:
                            type = "Ultralight";
                            break;
                        case MifareUltralightType.UltralightC:
                            type = "Ultralight C";
                            break;
                    }
                    sb.AppendFormat("Mifare Ultralight type: {0}", type);
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }
    }
}
