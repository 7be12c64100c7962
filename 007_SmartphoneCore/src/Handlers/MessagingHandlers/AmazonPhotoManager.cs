using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.SecurityToken;
using Newtonsoft.Json.Linq;
using PoisonIvy.Client;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Smartphone.Core;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    /// <summary>
    /// Sends the photo queue table to S3 on a long-running background task. The lock object is
    /// static, so state changes are serialized across all instances.
    /// </summary>
    public class AmazonPhotoManager : IPhotoManager, IService
    {
        static readonly object _syncObject = new object();

        /// <summary>
        /// Returns a new instance on every read. PostPhoto reads "KeyName" directly, so the id
        /// property and that lookup must change together.
        /// </summary>
        public static PersistenceInfo PhotoQueueTable
        {
            get
            {
                return new PersistenceInfo()
                {
                    EntityName = "Restricted_Amazon_Photos",
                    IdProperty = "KeyName"
                };
            }
        }

        public enum PhotoManagerState
        {
            Started,
            Stopped,
            Paused,
        }

        public PhotoManagerState State { get; protected set; } = PhotoManagerState.Stopped;

        public CancellationTokenSource TokenSource;

        AmazonSettings _settings;
        Task _task;

        /// <summary>
        /// The first Notify only loads settings and registers with the server API. It starts the
        /// loop only if server services are already running. Later calls restart the loop when
        /// State is Started or Paused; Stopped stays stopped.
        /// </summary>
        public void Notify()
        {
            lock (_syncObject)
            {
                if(_settings == null)
                { 
                    Initialize();
                    return;
                }
            }

            if (State != PhotoManagerState.Stopped)
                Resume();
        }
        
        /// <summary>
        /// A task is created only when none exists, so repeated calls never run two loops. When the
        /// loop returns true, the manager pauses and _task is cleared, and the next Notify starts a
        /// fresh task.
        /// </summary>
        public virtual void Start()
        {
            lock (_syncObject)
            {
                if (_task == null)
                {

                    TokenSource = new CancellationTokenSource();

                    _task = new Task(new System.Action(() =>
                    {
                        if (Loop(TokenSource.Token).Result)
                        {
                            Pause();
                        }
                    }), TaskCreationOptions.LongRunning);

                    _task.Start();
                }

                State = PhotoManagerState.Started;
            }
        }

        public void Stop()
        {
            StopService(PhotoManagerState.Stopped);
        }

        /// <summary>
        /// Cancellation is cooperative. The running loop exits only at its next token check, after
        /// the current upload finishes.
        /// </summary>
        public virtual void StopService(PhotoManagerState state)
        {
            lock (_syncObject)
            {
                if (_task != null)
                {
                    TokenSource.Cancel();
                    _task = null;
                }
                State = state;
            }
        }

        public void Resume()
        {
            Start();
        }

        public void Pause()
        {
            StopService(PhotoManagerState.Paused);
        }

        void Initialize()
        {
            var configManager = ServiceRegistry.RequestService<IConfigurationManager>();
            _settings = configManager.AmazonSettings;

            var serverApi = ServiceRegistry.RequestService<IServerApi>();
            serverApi.RegisterCustomService(this);

            AmazonSecurityTokenServiceClient stsAmazonService = new AmazonSecurityTokenServiceClient();

            if (serverApi.ServicesRunning)
                Start();
        }

        /// <summary>
        /// Returns false when cancelled. Returns true when no row is left unattempted or an
        /// exception occurs; true makes Start's task pause the manager.
        /// </summary>
        public async Task<bool> Loop(CancellationToken token)
        {
            while (true)
            {
                if (token.IsCancellationRequested)
                    return false;

                try
                {
                    var db = ServiceRegistry.RequestService<IDatabase>();

                    var queuedPhotos = db.GetAllJson(PhotoQueueTable.EntityName);

                    // Check if any photos have yet to be attempted to send
                    if (!queuedPhotos.Where(m => m["Attempted"] == null || !m["Attempted"].Value<bool>()).Any())
                        return true;

                    // Every row is processed on each pass, including rows already attempted, as
                    // long as one row is still unattempted. A failure marks the row Attempted and
                    // raises NumAttempts, for example from 2 to 3.
                    foreach (var message in queuedPhotos)
                    {
                        if ((await SendAmazonPhoto(message)))
                        {
                            await db.DeleteJson(PhotoQueueTable, message);
                        }
                        else
                        {
                            var retryCount = 0;
                            var retryCountToken = message.SelectToken("NumAttempts");
                            if (retryCountToken != null)
                                retryCount = retryCountToken.Value<int>();

                            message["NumAttempts"] = ++retryCount;
                            message["Attempted"] = true;
                            await db.SaveJson(PhotoQueueTable, message);
                        }

                        if (token.IsCancellationRequested)
                            return false;
                    }
                }
                catch (System.Exception ex)
                {
                    var logger = ServiceRegistry.RequestInstance<ILoggingHandler>();
                    if (logger != null)
                        logger.LogMessage(LoggingLevel.Information, ex.Message);
                    // Any exception ends the loop with true, so the manager pauses instead of
                    // spinning on the same error.
                    return true;
                }
            }
        }

        async Task<bool> SendAmazonPhoto(JToken photoObject)
        {
            var isp = ServiceRegistry.RequestService<IStorageProvider>();
            var sapi = ServiceRegistry.RequestService<IServerApi>();

            // The token file must exist before PostPhoto passes its path to the credentials.
            if (!isp.FileExists("Restricted_Token", false, true))
            {
                await sapi.RefreshToken();
            }

            // Push up to amazon storage
            var result = await PostPhoto(photoObject, isp, sapi);

            // Failed to post, maybe token expired, refresh and try again once
            if(!result)
            {
                await sapi.RefreshToken();
                return await PostPhoto(photoObject, isp, sapi);
            }

            return result;
        }

        async Task<bool> PostPhoto(JToken photoObject, IStorageProvider isp, IServerApi sapi)
        {
            var fileName = photoObject["KeyName"].ToString();
            var tokenPath = isp.GetPathForFile("Restricted_Token", false, true);
            var filePath = isp.GetPathForFile(fileName, true, true);
            // A missing photo file counts as success, so its queue row is deleted instead of being
            // retried on every pass.
            if (!isp.FileExists(fileName, true, true))
            {
                ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Error, $"Error finding photo file {fileName}");
                return true;
            }

            // Uses the web identity token file and the configured role, with the server user name
            // as the role session name.
            var credentials = new AssumeRoleWithWebIdentityCredentials(tokenPath, _settings.RoleArn, sapi.UserName);

            AmazonS3Client client = new AmazonS3Client(credentials, Amazon.RegionEndpoint.APSoutheast2);
            PutObjectRequest request = new PutObjectRequest()
            {
                BucketName = _settings.BucketName,
                Key = fileName,
                FilePath = filePath,
            };

            try
            {
                PutObjectResponse response = await client.PutObjectAsync(request);

                // Delete the local photo file on a successful http response
                if ((int)response.HttpStatusCode >= 200 && (int)response.HttpStatusCode <= 299)
                    isp.DeleteFile(fileName, true, true);
            }
            catch(System.Exception ex)
            {
                // Only an exception returns false. That triggers the caller's token refresh and
                // single retry.
                ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Error, "Error connecting to AWS: " + ex.Message);
                return false;
            }

            return true;
        }
    }
}
