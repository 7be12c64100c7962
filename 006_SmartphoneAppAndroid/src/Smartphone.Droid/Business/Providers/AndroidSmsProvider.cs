using System.Threading.Tasks;
using Android.Telephony;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Providers
{
    public class AndroidSmsProvider : ISmsProvider
    {
        public Task<bool> SendSms(string number, string text)
        {
            var smsManager = SmsManager.Default;

            // a text longer than one message goes as several parts, joined again on the receiving phone
            var parts = smsManager.DivideMessage(text);
            smsManager.SendMultipartTextMessage(number, null, parts, null, null);

            return Task.FromResult(true);
        }
    }
}
