using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using Environment = System.Environment;
using Smartphone.Core.Tests.Data;
using Xunit;

namespace Smartphone.Core.Tests.Photos
{
    /// <summary>The photo upload queue (Restricted_Amazon_Photos) as AmazonPhotoManager works through it and the reset handler clears its failures.</summary>
    [Collection("ServiceRegistry")]
    public class PhotoQueueTests
    {
        /// <summary>Answers an interface's calls by member name from a table; any other call gets nothing (a finished task for a task).</summary>
        public class Answering<T> : DispatchProxy
        {
            private Dictionary<string, object> _answers;

            public static T With(params (string Member, object Answer)[] answers)
            {
                var proxy = Create<T, Answering<T>>();
                ((Answering<T>)(object)proxy)._answers = answers.ToDictionary(a => a.Member, a => a.Answer);
                return proxy;
            }

            protected override object Invoke(MethodInfo method, object[] args) =>
                _answers.TryGetValue(method.Name, out var answer) ? answer : method.ReturnType == typeof(Task) ? Task.CompletedTask : null;
        }

        [Fact]
        public async Task APhotoThatFailsToSendStaysQueuedAsAttemptedUntilTheResetAndAMissingOneLeavesTheQueue()
        {
            // AWS is nowhere (a closed port), and the SDK tries once
            Environment.SetEnvironmentVariable("AWS_REGION", "ap-southeast-2");
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL", "http://127.0.0.1:1/");
            Environment.SetEnvironmentVariable("AWS_MAX_ATTEMPTS", "1");
            using (var storage = new AppStorage())
            {
                var database = new Database(() => new SQLiteDatabaseImplementation(Path.Combine(storage.Folder, "data.db3")));
                ServiceRegistry.RegisterService<IDatabase>(database);
                ServiceRegistry.RegisterService(Answering<IServerApi>.With(("get_UserName", "petra"), ("get_ServicesRunning", false)));
                ServiceRegistry.RegisterService(Answering<IConfigurationManager>.With(("get_AmazonSettings", new AmazonSettings { BucketName = "photos", RoleArn = "arn:aws:iam::1:role/r" })));
                try
                {
                    Directory.CreateDirectory(Path.Combine(storage.Folder, "Documents"));
                    File.WriteAllBytes(Path.Combine(storage.Folder, "Documents", "site.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
                    File.WriteAllText(Path.Combine(storage.Folder, "Restricted_Token"), "id-token");
                    await database.SaveJson(AmazonPhotoManager.PhotoQueueTable, new JObject { ["KeyName"] = "site.jpg" });
                    await database.SaveJson(AmazonPhotoManager.PhotoQueueTable, new JObject { ["KeyName"] = "gone.jpg" });

                    var manager = new AmazonPhotoManager();
                    manager.Notify();
                    Assert.Equal(AmazonPhotoManager.PhotoManagerState.Stopped, manager.State);
                    Assert.True(await manager.Loop(CancellationToken.None));

                    var failed = Assert.Single(database.GetAllJson(AmazonPhotoManager.PhotoQueueTable.EntityName));
                    Assert.Equal("site.jpg", (string)failed["KeyName"]);
                    Assert.True((bool)failed["Attempted"]);
                    Assert.Equal(1, (int)failed["NumAttempts"]);
                    Assert.True(File.Exists(Path.Combine(storage.Folder, "Documents", "site.jpg")));

                    await new AmazonResetPhotoFailedStatesHandler().CallHandler(new DynamicFormAction(ActionType.Custom), EvaluationContext.Default());
                    // the handler does not wait for its write; one queued after it does
                    await database.SaveJson(AmazonPhotoManager.PhotoQueueTable, new JArray());
                    Assert.False((bool)database.GetAllJson(AmazonPhotoManager.PhotoQueueTable.EntityName).Single()["Attempted"]);
                }
                finally
                {
                    ServiceRegistry.RemoveService<IDatabase>();
                    ServiceRegistry.RemoveService<IServerApi>();
                    ServiceRegistry.RemoveService<IConfigurationManager>();
                    database.Close();
                }
            }
        }
    }
}
