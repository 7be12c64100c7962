// Stand-in for Android.Telephony.SmsManager (Mono.Android): the phone's text messages; each one sent is recorded (number and text) for the runner to show.
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Android.Telephony
{
    public sealed partial class SmsManager : Java.Lang.Object
    {
        /// <summary>The characters of one message (GSM 7-bit alphabet).</summary>
        private const int MessageLength = 160;

        private SmsManager()
        {
        }

        public static SmsManager Default { get; } = new SmsManager();

        /// <summary>Host output: each message sent, as "number | text".</summary>
        public static List<string> Sent { get; } = new List<string>();

        public IList<string> DivideMessage(string text) =>
            Enumerable.Range(0, (text.Length + MessageLength - 1) / MessageLength).Select(i => text.Substring(i * MessageLength, System.Math.Min(MessageLength, text.Length - i * MessageLength))).ToList();

        public void SendMultipartTextMessage(string destinationAddress, string scAddress, IList<string> parts, IList<PendingIntent> sentIntents, IList<PendingIntent> deliveryIntents)
        {
            if (string.IsNullOrEmpty(destinationAddress))
            {
                throw new Java.Lang.IllegalArgumentException("Invalid destinationAddress");
            }
            if (parts == null || parts.Count < 1)
            {
                throw new Java.Lang.IllegalArgumentException("Invalid message body");
            }
            lock (Sent)
            {
                Sent.Add(destinationAddress + " | " + string.Concat(parts));
            }
        }
    }
}
