/*
 * Background comms contract. Messages are added by QueueMessage and counted by QueuedMessageCount.
 * Pause, Resume and StopService control the service, OnCommsQueueError signals queue errors, and
 * MessageIsForUser is a settable predicate over CommsMessage.
 */
using Smartphone.Core.Business;
using Serilog;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DataObjects;
using System;
namespace Smartphone.Core.SAL
{
    public interface IBackgroundService
    {
        System.Func<CommsMessage, bool> MessageIsForUser { get; set; }

        event EventHandler OnCommsQueueError;

        /// <summary>
        /// Can be sync_manager_type transactional or periodic
        /// </summary>
        void StopService(BackgroundManager.SyncManagerState state);

        void Resume();

        void Pause();

        /// <summary>
        /// Takes a ready CommsMessage, the same type the MessageIsForUser predicate tests.
        /// </summary>
        void QueueMessage(CommsMessage message);
        int QueuedMessageCount();
    }
}
