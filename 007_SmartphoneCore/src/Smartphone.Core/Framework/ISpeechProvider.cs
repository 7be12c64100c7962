/*
 * Records speech within a timeout into a string, and speaks text, reporting the outcome as a bool.
 */
using System.Threading.Tasks;
using Smartphone.Core.Device.Sound;
namespace Smartphone.Core.Framework
{
    public interface ISpeechProvider
    {
        Task<string> RecordSpeech(int timeout);
        Task<bool> Speak(string s);
    }
}
