using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Smartphone.Core.Business;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using Smartphone.Core.Tests.Data;
using Xunit;

namespace Smartphone.Core.Tests.Messaging
{
    /// <summary>
    /// The comms queue as the background sender works it (MessageSender.Loop over CommsQueueManager): a message the server took
    /// leaves the queue; one it refused is parked when the application parks failed messages, else a FIFO queue stops at it.
    /// </summary>
    [Collection("ServiceRegistry")]
    public class CommsQueueTests
    {
        private static CommsMessage Message(string uri, string user) => new CommsMessage { Uri = uri, UserName = user, JsonBody = "{}" };

        /// <summary>Runs <paramref name="test"/> on a queue of its own, with the application's ParkFailedMessages as given.</summary>
        private static async Task WithQueue(bool parkFailedMessages, Func<CommsQueueManager, Task> test)
        {
            using (var storage = new AppStorage())
            {
                var application = FilesystemConfigurationProviderTests.Application("Deliveries", DateTimeOffset.UtcNow);
                application["GlobalConfiguration"]["ParkFailedMessages"] = parkFailedMessages;
                storage.WriteApplicationFile(application);
                ServiceRegistry.RequireService<IFilesystemConfigurationProvider>().LoadConfiguration();
                ServiceRegistry.RequireService<IConfigurationManager>().UpdateApp(7);

                var queue = new CommsQueueManager(Path.Combine(storage.Folder, "comms.db3"));
                ServiceRegistry.RegisterService(queue);
                try
                {
                    await test(queue);
                }
                finally
                {
                    ServiceRegistry.RemoveService<CommsQueueManager>();
                    queue.Close();
                }
            }
        }

        [Fact]
        public Task SentMessagesLeaveTheQueueRefusedOnesWaitParkedUntilUnparkedAndOtherUsersMessagesWait() => WithQueue(true, async queue =>
        {
            queue.AddItem(Message("api/orders", "carol"));
            queue.AddItem(Message("api/refused", "carol"));
            queue.AddItem(Message("api/orders", "dave"));
            var sent = new List<string>();
            var sender = new MessageSender
            {
                MessageShouldBeSent = m => m.UserName == "carol",
                SendMessageDelegate = m =>
                {
                    sent.Add(m.Uri);
                    return Task.FromResult(m.Uri != "api/refused");
                }
            };

            Assert.True(await sender.Loop(CancellationToken.None));

            Assert.Equal(new[] { "api/orders", "api/refused" }, sent);
            Assert.Equal("dave", Assert.Single(queue.GetItems()).UserName);
            Assert.Equal("api/refused", Assert.Single(queue.GetParkedItems()).Uri);

            queue.UnparkMessages();
            Assert.Equal(2, queue.Count);
            Assert.Empty(queue.GetParkedItems());
        });

        [Fact]
        public Task WithoutParkingAFifoQueueStopsAtTheRefusedMessageAndKeepsWhatFollows() => WithQueue(false, async queue =>
        {
            queue.AddItem(Message("api/refused", "carol"));
            queue.AddItem(Message("api/orders", "carol"));
            var sent = new List<string>();
            var sender = new MessageSender
            {
                FifoQueue = true,
                MessageShouldBeSent = m => true,
                SendMessageDelegate = m =>
                {
                    sent.Add(m.Uri);
                    return Task.FromResult(m.Uri != "api/refused");
                }
            };

            Assert.False(await sender.Loop(CancellationToken.None));

            Assert.Equal(new[] { "api/refused" }, sent);
            Assert.Equal(2, queue.Count);
            Assert.Empty(queue.GetParkedItems());
        });
    }
}
