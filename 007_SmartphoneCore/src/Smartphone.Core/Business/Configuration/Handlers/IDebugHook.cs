/*
 * Exposes a ManualResetEvent that code can block on with WaitOne until something calls Set.
 */
using System.Threading;

namespace Smartphone.Core.Business.Configuration.Handlers
{
    public interface IDebugHook
    {
        ManualResetEvent Wait { get; }
    }
}
