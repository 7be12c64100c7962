/*
 * Drains a persistent outgoing comms queue. Loop repeatedly reads the queued items from
 * CommsQueueManager, keeps those that MessageShouldBeSent accepts, and passes each one to
 * SendMessageDelegate, deleting it when the send succeeds. Before sending, the configured
 * CommsQueueChecks run over the batch through ApplyCommsQueueChecks, which can flag messages for
 * deletion or rewrite their JSON body. Failed sends are parked when configuration asks for it;
 * otherwise FifoQueue decides whether the pass stops at the first failure. Both delegates must be
 * assigned before Loop runs, because they are invoked without null checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Smartphone.Core.Framework;
using Smartphone.Core.Business;
using Smartphone.Core.DAL;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers;
using DiagnosticsHandlers = Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.SAL
{
    public class MessageSender : IMessegeSender
    {
        /// <summary>
        /// if SendMessageDelegate returns false, this defines if other more recent messages should be sent
        /// default is false
        /// </summary>
        public bool FifoQueue {get;set;}

        /// <summary>
        /// Performs the actual send. A true result means the message was delivered and may be
        /// removed from the queue.
        /// </summary>
        public Func<CommsMessage, Task<bool>> SendMessageDelegate { get; set; }

        /// <summary>
        /// Filter applied to every queued item on each pass. Items it rejects stay in the queue
        /// untouched.
        /// </summary>
        public Func<CommsMessage, bool> MessageShouldBeSent { get; set; }

        /// <summary>
        /// loops through all the messages in the Comms queue table. I SendMessageDelegate succeds the message is removed from the queue
        /// if send fails then the message is moved to the parking lot as long as the configuration asks for failed messages to be parked
        /// </summary>
        /// <returns></returns>
        public async Task<bool> Loop(CancellationToken token)
        {
            // Probes with RequestService first, so a missing queue manager ends the loop with
            // false before RequireService is reached.
            var commsQueueManager = ServiceRegistry.RequestService<CommsQueueManager>();
            if (commsQueueManager == null)
            {
                return false;
            }
            var db = ServiceRegistry.RequireService<CommsQueueManager>();

            var result = true;

            // Each pass re-reads the queue, so messages added while a batch was being sent are
            // picked up on the next pass. The loop only ends with true once a read yields no
            // sendable messages.
            while (true)
            {
                if(token.IsCancellationRequested)
                {
                    return false;
                }
                try
                {
                    var sendMessages = db.GetItems().Where(MessageShouldBeSent).ToList();

                    if (!sendMessages.Any())
                    {
                        result = true;
                        break;
                    }
                    // Configuration is optional. Without it, or with no checks configured, the
                    // batch is sent unchanged.
                    var config = ServiceRegistry.RequestInstance<IConfigurationManager>();

                    if (config?.CommsQueueChecks != null && config.CommsQueueChecks.Any())
                    {
                        ApplyCommsQueueChecks(config.CommsQueueChecks, sendMessages);

                        // Flagged messages are removed from the store and from the batch, so they
                        // are never handed to SendMessageDelegate.
                        if (sendMessages.Any(m => m.DeleteFlag))
                        {
                            foreach (var commsMessage in sendMessages.Where(m => m.DeleteFlag))
                            {
                                db.DeleteItem(commsMessage);
                            }
                            sendMessages = sendMessages.Where(m => !m.DeleteFlag).ToList();
                        }
                    }


                    foreach (var message in sendMessages)
                    {
                        if (await SendMessageDelegate(message))
                        {
                            db.DeleteItem(message);
                        }
                        else
                        {
                            // Configuration is read again on each failure, so a change to
                            // ParkFailedMessages takes effect mid-batch.
                            config = ServiceRegistry.RequestInstance<IConfigurationManager>();
                            // With parking on, a failed message is moved out of the active queue
                            // and the rest of the batch continues. With parking off and FifoQueue
                            // set, the loop stops at the first failure so later messages are not
                            // sent ahead of it.
                            if (config != null && config.ParkFailedMessages)
                            {
                                //move to parking lot
                                db.ParkMessage(message);
                            }
                            else if (FifoQueue)
                            {
                                return false;
                            }
                        }
                        // Cancellation is checked after each message as well as once per pass, so
                        // only the message already in flight completes after cancellation.
                        if (token.IsCancellationRequested)
                        {
                            return false;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception from the store, the checks or the delegates ends the loop with
                    // false. It is logged at Information level only when a logging handler is
                    // registered.
                    var logHandler = ServiceRegistry.RequestInstance<Framework.Logging.ILoggingHandler>();
                    if (logHandler != null)
                    {
                        logHandler.LogMessage(DiagnosticsHandlers.LoggingLevel.Information, e.Message);
                    }
                    return false;
                }
            }

            return result;
        }

        /// <summary>
        /// Runs every check against every message that has a JSON body. Each check is evaluated
        /// against a JSON copy of the whole message with ContentSize set to the body length. A
        /// match either flags the message for deletion or replaces its body with the manipulator's
        /// output. For example, a 1500-character body checked against a condition of ContentSize
        /// above 1000 with Delete set gets DeleteFlag true.
        /// </summary>
        public void ApplyCommsQueueChecks(List<CommsQueueCheck> checks, List<CommsMessage> messages)
        {
            var context = EvaluationContext.Default();

            foreach (var commsMessage in messages)
            {
                if (!string.IsNullOrEmpty(commsMessage.JsonBody))
                {
                    // Parsing or evaluation failures are swallowed. The message keeps whatever
                    // flag or body it had reached, and processing moves on to the next message.
                    try
                    {
                        // The body is parsed once per message, and that parsed object is what
                        // every matching check's manipulator receives.
                        var jsonBody = commsMessage.JsonBody.ParseJsonIgnoreLineInfo();
                        if (jsonBody != null)
                        {
                            foreach (var check in checks)
                            {
                                // Rebuilt for each check, so a later check sees the body length
                                // left by an earlier manipulation.
                                var commsMessageJObject = commsMessage.SerializeToJsonString().ParseJsonIgnoreLineInfo();
                                commsMessageJObject["ContentSize"] = commsMessage.JsonBody.Length;
                                var originalBodySize = commsMessage.JsonBody.Length;

                                // message.ContentSize is set during the calculating Evaluation context
                                // we need to update the json object so comparisons work
                                if (context.Evaluate(check.Condition, commsMessageJObject))
                                {
                                    if (check.Delete)
                                    {
                                        commsMessage.DeleteFlag = true;
                                        var loggingHandler = ServiceRegistry.RequestInstance<Framework.Logging.ILoggingHandler>();

                                        loggingHandler?.LogMessage(DiagnosticsHandlers.LoggingLevel.Information, $"Deleting comms queue message for {commsMessage.Uri} of {originalBodySize}");

                                        // Skips only the rest of this check; later checks still
                                        // run on the flagged message.
                                        continue;
                                    }

                                    var message = check.Manipulator.ManipulateJson(context, jsonBody);

                                    var bodySize = message.ToString().Length;
                                    // Overwrites the message in place, so the caller sends this
                                    // rewritten body.
                                    commsMessage.JsonBody = message.ToString();
                                    var loggingHandler1 = ServiceRegistry.RequestInstance<Framework.Logging.ILoggingHandler>();
                                    loggingHandler1?.LogMessage(DiagnosticsHandlers.LoggingLevel.Information, $"Altered comms queue message for {commsMessage.Uri} from {originalBodySize} to {bodySize}");
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
