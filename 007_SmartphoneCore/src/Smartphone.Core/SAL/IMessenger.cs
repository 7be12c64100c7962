/*
 * Message sender contract. The caller supplies SendMessageDelegate to send a CommsMessage
 * asynchronously, and MessageShouldBeSent as a bool filter. FifoQueue sets queue order, and Loop
 * takes a CancellationToken and yields a bool.
 */
using Smartphone.Core.Business;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration;

namespace Smartphone.Core.SAL
{
    public interface IMessegeSender
    {
        Func<CommsMessage, Task<bool>> SendMessageDelegate { get; set; }

        Func<CommsMessage, bool> MessageShouldBeSent { get; set; }

        bool FifoQueue { get; set; }
        Task<bool> Loop(CancellationToken token);
        /// <summary>
        /// Returns nothing, so its effect lands on the given message list or the sender.
        /// </summary>
        void ApplyCommsQueueChecks(List<CommsQueueCheck> checks, List<CommsMessage> messages);
    }
}
