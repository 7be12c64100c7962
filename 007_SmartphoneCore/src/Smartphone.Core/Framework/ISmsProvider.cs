/*
 * Sends a text to a number asynchronously and reports the outcome as a bool.
 */
using System.Threading.Tasks;

namespace Smartphone.Core.Framework
{

    public interface ISmsProvider
    {
        Task<bool> SendSms(string number, string text);
    }
}
