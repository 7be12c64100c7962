/*
 * Contract to initialise and uninitialise a fingerprint scanner and to capture a string result
 * asynchronously.
 */
using System.Threading.Tasks;

namespace Smartphone.Core.Framework
{
    public interface IFingerPrintProvider
    {
        void InitialiseFingerPrintScanner();
        void UninitialiseFingerPrintScanner();
        Task<string> Capture();
    }
}
