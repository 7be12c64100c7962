/*
 * Routes the app's server traffic through named server environments, with a default one used
 * whenever no name or an unknown name is given. Logon and logoff run against an environment, and a
 * successful logon sets the flag that lets the polling, sync and custom network services start.
 * Each request is built by the chosen environment and goes through an authenticate-then-execute
 * pipeline. That pipeline may first log on again, and it pauses the services when the environment
 * reports itself broken. Outgoing messages are queued on the background manager, which calls back
 * into the private MessageShouldBeSent, MessageIsForUser and SendMessage methods to filter and
 * transmit them. Network connection changes restart, resume or pause the services, or repeat the
 * last logon.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Device;
using Smartphone.Core.Device.PushNotifications;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.RestClient;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Http;
using Newtonsoft.Json;
using ServiceRegistry = Smartphone.Core.Framework.ServiceRegistry;
using DiagnosticsHandlers = Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;

namespace Smartphone.Core.SAL
{
    /// <summary>
    /// Disposal only unhooks the network connection-changed handler; the services and environments
    /// are left as they are.
    /// </summary>
    public class ServerApi : IServerApi, IDisposable
    {
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly INetworkInfo _networkInfoService;
        private readonly BackgroundManager _syncManager;
        private readonly IMessegeSender _messageSender;
        /// <summary>
        /// Taken from the service registry in the constructor, or created, initialized and
        /// registered there, so other components share the same instance.
        /// </summary>
        private TaskManager _pollingManager;
        /// <summary>
        /// Fixed at construction to the sync manager and the polling manager. Only
        /// StopMessageServices walks it; start and stop use the individual fields.
        /// </summary>
        private readonly IService[] _networkServices;
        /// <summary>
        /// Set true after a successful logon, and false on logoff or authentication failure.
        /// StartNetworkServices does nothing while it is false, so services cannot restart between
        /// a logoff and the next logon.
        /// </summary>
        private bool _networkServicesCanRun;
        /// <summary>
        /// Set true at the end of a start pass and false at the end of a stop pass. Plain IService
        /// instances consult it to avoid a second Start or Stop.
        /// </summary>
        private bool _servicesRunning;
        /// <summary>
        /// Registration id returned by the server for push notifications. Null or empty means there
        /// is nothing to delete, and DeleteNotificationsRegistration returns null early.
        /// </summary>
        private string _notificationRegistrationId;
        /// <summary>
        /// In-memory copy of the last logon. The connection-changed handler replays it through
        /// Logon when the network comes back. It is null before any logon and after
        /// ClearLogonDetails.
        /// </summary>
        private LogonDetails _logonDetails;
        /// <summary>
        /// Extra services started after the polling and sync managers, and stopped after them, on
        /// every start or stop pass.
        /// </summary>
        private List<IService> _customServices = new List<IService>();
        /// <summary>
        /// Plain holder for the values passed to Logon; SetOutOfCommsMode fills only User and
        /// Location.
        /// </summary>
        private class LogonDetails
        {
            public string User { get; set; }
            public string Location { get; set; }
            public string Password { get; set; }
            public string CustomData { get; set; }
        }

        /// <summary>
        /// Serializes StartNetworkServices, StopNetworkServices and StopMessageServices, so a start
        /// and a stop from different threads cannot interleave their service loops.
        /// </summary>
        private object _serviceStateLock = new object();
        /// <summary>
        /// Keyed by EnvironmentName and rebuilt from scratch by SetEnvironments.
        /// </summary>
        private Dictionary<string, Environment> _environments = new Dictionary<string, Environment>();
        /// <summary>
        /// Returned by GetCurrentEnvironment for a null, empty or unregistered name. It starts as a
        /// fresh environment until SetEnvironments replaces it.
        /// </summary>
        private Environment _defaultEnvironment = new DeliveryConnectEnvironment();

        public bool ServicesRunning
        {
            get
            {
                // True only when a logon has allowed the services and a start pass has actually
                // run. After a logoff or authentication failure it reads false even if a stop pass
                // has not happened.
                return _networkServicesCanRun && _servicesRunning;
            }
        }

        /// <summary>
        /// An unknown environment name falls back to the default environment, so this returns the
        /// default's version rather than failing.
        /// </summary>
        public Version GetServerVersion(string environmentName)
        {
            return GetCurrentEnvironment(environmentName).ServerVersion;
        }

        public string GetCustomClaim(string environmentName, string claimName)
        {
            return GetCurrentEnvironment(environmentName).GetCustomClaim(claimName);
        }

        public void RegisterCustomService(IService service)
        {
            // Duplicates are skipped so that one service is not started or stopped twice in a
            // single pass over the list.
            if (!_customServices.Contains(service))
            {
                _customServices.Add(service);
            }
        }

        public NetworkStatus CurrentNetworkStatus
        {
            get
            {
                // Without a network info service the device is reported as offline.
                if (_networkInfoService == null)
                {
                    return NetworkStatus.NotReachable;
                }
                return _networkInfoService.InternetConnectionStatus();
            }
        }

        public string GetUserCredential(string name)
        {
            // Returns an empty string instead of failing when no default environment exists.
            if (_defaultEnvironment == null)
            {
                return string.Empty;
            }
            return _defaultEnvironment.GetUserCredential(name);
        }

        public void FlagSessionCreated()
        {
            if (_defaultEnvironment != null)
            {
                _defaultEnvironment.FlagSessionCreated();
            }
        }

        /// <summary>
        /// Replaces the environment set while keeping each environment's credentials across the
        /// swap. It is skipped while the default is authenticated unless forceUpdate is set.
        /// </summary>
        public void SetEnvironments(List<Environment> environments, bool forceUpdate = false)
        {
            // Skip overwriting authenticated environment
            if (!forceUpdate && _defaultEnvironment != null && _defaultEnvironment.IsAuthenticated)
            {
                return;
            }

            // Snapshot taken before Clear so credentials survive. For example, an old "A" with a
            // stored user name hands those values to a new environment also named "A", while a new
            // "B" starts with none.
            var currentValues = _environments.Select(e => new { Name = e.Key, Credentials = e.Value.UserCredentials }).ToList();
            _environments.Clear();
            foreach (var e in environments)
            {
                // Dictionary.Add throws on a duplicate or null EnvironmentName, which leaves the
                // dictionary partly filled.
                _environments.Add(e.EnvironmentName, e);
                e.Initialize();
                // Each environment's authentication events are re-raised through this class's own
                // events by the handlers below.
                e.AuthenticationFailed += EnvironmentOnAuthenticationFailed;
                e.AuthenticationSuccess += EnvironmentOnAuthenticationSuccess;
                var ec = currentValues.FirstOrDefault(c => c.Name == e.EnvironmentName);
                if (ec != null)
                {
                    e.CloneCredentials(ec.Credentials);
                }
            }

            // The first environment in the list becomes the default, so it is reachable both by
            // its name and by a null name.
            if (environments.Any())
            {
                _defaultEnvironment = environments.First();
            }
            else
            {
                // With an empty list, a fresh default environment is built from the current
                // BaseUrl, and the previous default's credentials are cloned into it.
                Dictionary<string, string> credentialChanges = null;
                if (_defaultEnvironment != null)
                {
                    credentialChanges = _defaultEnvironment.UserCredentials;
                }
                _defaultEnvironment = new DeliveryConnectEnvironment
                {
                    BaseUrl = BaseUrl,
                    EnvironmentName = null,
                    IsAuthenticated = false,
                };
                var configManager = ServiceRegistry.RequestService<IConfigurationManager>();
                if (configManager != null)
                {
                    // The poison-message setting is copied only when a configuration manager is
                    // registered; otherwise the new default keeps its own initial value.
                    _defaultEnvironment.NoPoisonMessageSupport = configManager.NoPoisonMessageSupport;
                }
                _defaultEnvironment.AuthenticationFailed += EnvironmentOnAuthenticationFailed;
                _defaultEnvironment.AuthenticationSuccess += EnvironmentOnAuthenticationSuccess;
                if (credentialChanges != null)
                {
                    _defaultEnvironment.CloneCredentials(credentialChanges);
                }
            }
        }

        /// <summary>
        /// Relays an environment's success event with the environment as sender.
        /// </summary>
        private void EnvironmentOnAuthenticationSuccess(object sender, EventArgs eventArgs)
        {
            AuthenticationSuccess?.Invoke(sender, eventArgs);
        }

        /// <summary>
        /// The failure event is raised first, then the push registration is deleted. Services are
        /// stopped only if they were both allowed and running. Clearing the allow flag first keeps
        /// them from restarting until the next successful logon.
        /// </summary>
        private async void EnvironmentOnAuthenticationFailed(object sender, AuthenticationFailedEventArgs eventArgs)
        {
            AuthenticationFailed?.Invoke(sender, eventArgs);
            await DeleteNotificationsRegistration();
            if (_networkServicesCanRun && _servicesRunning)
            {
                _networkServicesCanRun = false;
                // EnvironmentChange makes comms services Stop for this environment name instead of
                // pausing.
                StopNetworkServices(CommsChangeType.EnvironmentChange, false, eventArgs.EnvironmentName);
            }
        }

        /// <summary>
        /// Uninitializes every environment but leaves them in the dictionary, and leaves the
        /// default environment in place.
        /// </summary>
        public void ClearEnvironments()
        {
            if (_environments != null)
            {
                foreach (var environment in _environments)
                {
                    environment.Value.Uninitialize();
                }
            }
        }

        /// <summary>
        /// Never returns an unregistered name's environment. For example, "X" with only "A"
        /// registered yields the default, so callers get the default unless it is null.
        /// </summary>
        private Environment GetCurrentEnvironment(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return _defaultEnvironment;
            }
            if (_environments.ContainsKey(name))
            {
                return _environments[name];
            }
            return _defaultEnvironment;
        }

        /// <summary>
        /// Affects only the default environment. The stored logon details are replaced with user
        /// and location, leaving Password and CustomData null for any later replay through Logon.
        /// </summary>
        public void SetOutOfCommsMode(string user, string location)
        {
            _defaultEnvironment.InOutOfCommsMode = true;
            _defaultEnvironment.SetUserCredential("DCE_UserName", user);
            _defaultEnvironment.SetUserCredential("DCE_Location", location);
            _logonDetails = new LogonDetails
            {
                User = user,
                Location = location,
            };
        }

        /// <summary>
        /// Only the flag is cleared; the credentials and logon details set on entry stay.
        /// </summary>
        public void ClearOutOfCommsMode()
        {
            _defaultEnvironment.InOutOfCommsMode = false;
        }

        /// <summary>
        /// Empty when no logon or out-of-comms details are held.
        /// </summary>
        public string UserName
        {
            get
            {
                if (_logonDetails == null)
                {
                    return string.Empty;
                }
                return _logonDetails.User;
            }
        }

        public string Location
        {
            get
            {
                if (_logonDetails == null)
                {
                    return string.Empty;
                }
                return _logonDetails.Location;
            }
        }

        /// <summary>
        /// Requires logon details to exist, from Logon or SetOutOfCommsMode, because _logonDetails
        /// is dereferenced directly. The location is written to both the copy and the default
        /// environment's credentials.
        /// </summary>
        public void SetLocation(string location)
        {
            _logonDetails.Location = location;
            _defaultEnvironment.SetUserCredential("DCE_Location", location);
        }

        /// <summary>
        /// Drops only the in-memory copy. After this, queuing a message for an environment that
        /// requires logon details fires AuthenticationFailed, and a reconnect does not re-logon.
        /// </summary>
        public void ClearLogonDetails()
        {
            _logonDetails = null;
        }

        /// <summary>
        /// Wires this class into the background messaging pipeline and the network change
        /// notifications, and ensures a shared polling manager exists.
        /// </summary>
        public ServerApi(IDeviceInfoService deviceInfoService, INetworkInfo networkInfoService)
        {
            _deviceInfoService = deviceInfoService;
            _networkInfoService = networkInfoService;
            // The cast yields null if the registered background service is not a
            // BackgroundManager, and then none of the delegates below are wired.
            _syncManager = ServiceRegistry.RequireService<IBackgroundService>() as BackgroundManager;
            _messageSender = ServiceRegistry.RequireService<IMessegeSender>();

            if (_syncManager != null && _messageSender != null)
            {
                // The message sender asks MessageShouldBeSent whether to send a queued message,
                // and calls the private SendMessage to perform the HTTP call.
                _messageSender.MessageShouldBeSent = MessageShouldBeSent;
                _messageSender.SendMessageDelegate = SendMessage;
                _syncManager.MessageIsForUser = MessageIsForUser;
                _syncManager.OnCommsQueueError += _syncManager_OnCommsQueueError;
            }

            _pollingManager = ServiceRegistry.RequestService<TaskManager>();
            if (_pollingManager == null)
            {
                _pollingManager = new TaskManager();
                _pollingManager.Initialize();
                ServiceRegistry.RegisterService<TaskManager>(_pollingManager);
            }

            // The array holds whatever the fields contain here, including a null sync manager if
            // the cast above failed.
            _networkServices = new IService[] { _syncManager, _pollingManager };

            // Unsubscribed in Dispose; until then network changes drive service start, stop and
            // re-logon.
            _networkInfoService.ConnectionChanged += NetworkInfoService_ConnectionChanged;
        }

        public void SetCommsQueueMode(bool useFifoQueue)
        {
            _messageSender.FifoQueue = useFifoQueue;
        }

        /// <summary>
        /// Tells the user the comms queue is corrupted, shown through the notification service when
        /// one is registered.
        /// </summary>
        private void _syncManager_OnCommsQueueError(object sender, EventArgs e)
        {
            var notificationService = ServiceRegistry.RequestService<INotificationService>();
            notificationService?.ShowMessage(new DynamicControlMessage
            {
                LCID = "*",
                Caption = "Database Error",
                Message = "Your comms queue has become corrupted. Please contact your supervisor to clear your data and refresh your jobs."
            }, NotificationType.Ok, null, false);
        }

        /// <summary>
        /// The setter also pushes the URL into the current default environment. An empty-list
        /// SetEnvironments reads this value for the default it creates.
        /// </summary>
        public string BaseUrl
        {
            get
            {
                return _baseUrl;
            }
            set
            {
                _baseUrl = value;
                _defaultEnvironment.BaseUrl = value;
            }
        }

        /// <summary>
        /// Reflects only the default environment; IsEnvironmentUnauthorized looks up by name.
        /// </summary>
        public bool IsUnauthorized
        {
            get
            {
                return _defaultEnvironment.IsUnauthorized;
            }
        }

        public bool IsEnvironmentUnauthorized(string environmentName = null)
        {
            return GetCurrentEnvironment(environmentName).IsUnauthorized;
        }

        public event EventHandler<AuthenticationFailedEventArgs> AuthenticationFailed;
        public event EventHandler AuthenticationSuccess;
        public event EventHandler QueueSizeChange;

        /// <summary>
        /// Returns the same task so the caller can keep a reference to it in one expression.
        /// </summary>
        public IScheduledTask AddServerPollingTask(IScheduledTask task)
        {
            _pollingManager.AddTask(task);
            return task;
        }

        public int QueuedMessageCount()
        {
            return _syncManager.QueuedMessageCount();
        }

        public bool IsAuthenticated(string environmentName)
        {
            return GetCurrentEnvironment(environmentName).IsAuthenticated;
        }

        /// <summary>
        /// Restarting the sync manager makes it begin working through its queue again.
        /// </summary>
        public void ResetCommsQueue()
        {
            if (_syncManager != null)
            {
                _syncManager.Stop();
                _syncManager.Start();
            }
        }

        /// <summary>
        /// Reuses the credentials already stored in the default environment, since ProcessLogon
        /// sets none. It runs only when the environment says a logon is needed, and the resulting
        /// task is not awaited.
        /// </summary>
        public void CachedLogon()
        {
            var e = GetCurrentEnvironment(null);
            if (e.RequiresLogon)
            {
                var logger = ServiceRegistry.RequestService<ILoggingHandler>();
                logger?.LogMessage(DiagnosticsHandlers.LoggingLevel.Information, "Try logon again...");
                ProcessLogon(e);
            }
            else
            {
                var logger = ServiceRegistry.RequestService<ILoggingHandler>();
                logger?.LogMessage(DiagnosticsHandlers.LoggingLevel.Information, $"Try NOT logon again - e.RequiresLogon: {e.RequiresLogon}, e.HasToken: {e.HasToken} ");
            }
        }

        /// <summary>
        /// Stores the details, writes them as environment credentials, starts the logon and
        /// attaches a continuation for the side effects. The caller gets the raw logon task, so
        /// awaiting it does not guarantee the continuation has already run.
        /// </summary>
        public Task<IRestResponse> Logon(string user, string location, string password, string customData = null, string environmentName = null)
        {
            // Stored before the environment lookup, so the details are kept even when the method
            // then returns null.
            _logonDetails = new LogonDetails
            {
                User = user,
                Location = location,
                Password = password,
                CustomData = customData
            };
            var e = GetCurrentEnvironment(environmentName);
            if (e == null)
            {
                return null;
            }

            // Prepare runs before the credentials are written, so they are set on a prepared
            // environment.
            e.Prepare();
            e.SetUserCredential("DCE_UserName", user);
            e.SetUserCredential("DCE_Location", location);
            e.SetUserCredential("DCE_Password", password);
            e.SetUserCredential("DCE_CustomData", customData);
            Log(() => $"Messaging: Logging on user {(_logonDetails != null && !string.IsNullOrEmpty(_logonDetails.User)? _logonDetails.User : "unknown user")}");
            var result = e.Logon();
            result.ContinueWith(t =>
            {
                if (t.Result.IsSuccess())
                {
                    if (_logonDetails != null && string.IsNullOrEmpty(_logonDetails.User))
                    {
                        // Some logons are made without a user name; the environment's stored name
                        // then fills the copy so later log lines and message checks have a user.
                        _logonDetails.User = e.GetUserCredential("DCE_UserName");
                    }
                    Log(() => $"Messaging: Logged on user {(_logonDetails != null && !string.IsNullOrEmpty(_logonDetails.User) ? _logonDetails.User : "unknown user")} successfully", DiagnosticsHandlers.LoggingLevel.Information, true);

                    // Marked authenticated before the services start, because MessageShouldBeSent
                    // refuses messages for unauthenticated environments.
                    e.IsAuthenticated = true;
                    var form = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                    if (form != null && form.ValueManager != null)
                    {
                        // Refresh this property so that any triggers using it will get fired for the fresh new logon
                        form.ValueManager.HandleBagPropertyChange(new PropertyBagChangedEventArgs(null, "Default_DC_Authenticated_Property"));
                    }

                    var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
                    // Unparking happens only when configuration asks for it, and only if a
                    // CommsQueueManager is registered.
                    if (configurationManager != null && configurationManager.AutoUnparkOnLogonSuccess)
                    {
                        // Unpark all messages, as the messages will fail as we have potentially changed locations
                        var commsQueueManager = ServiceRegistry.RequestService<CommsQueueManager>();
                        commsQueueManager?.UnparkMessages();
                    }
                    // The allow flag must be set before StartNetworkServices, which otherwise does
                    // nothing. The registration call is not awaited; it handles its own errors.
                    _networkServicesCanRun = true;
                    CreateNotificationsRegistration();
                    // Passing the environment name forces a start pass even when services are
                    // already running.
                    StartNetworkServices(CommsChangeType.EnvironmentChange, false, environmentName);
                }
                else
                {
                    var username = _logonDetails != null && !string.IsNullOrEmpty(_logonDetails.User)? _logonDetails.User : "unknown user";
                    if (t.Result.ErrorException != null)
                    {
                        Log(() => $"Failed to logon user {username} with exception {t.Result.ErrorException.Message}");
                    }
                    else
                    {
                        Log(() => $"Failed to logon user {username} with status {t.Result.StatusCode}");
                    }

                    // A broken environment after a failed logon asks the polling manager to retry;
                    // other failures are only logged.
                    if (e.IsBroken)
                    {
                        Log(() => $"the environment is broken state. retry logon for user {username}");
                        _pollingManager.Retry();
                    }
                }
            });
            return result;
        }

        /// <summary>
        /// Same success handling as Logon but without new credentials, without unparking and
        /// without the broken-environment retry. The start pass passes no environment name, so it
        /// runs only if services are not already running.
        /// </summary>
        private Task<IRestResponse> ProcessLogon(Environment e)
        {
            var result = e.Logon();
            result.ContinueWith(t =>
            {
                if (t.Result.IsSuccess())
                {
                    if (_logonDetails != null && string.IsNullOrEmpty(_logonDetails.User))
                    {
                        _logonDetails.User = e.GetUserCredential("DCE_UserName");
                    }
                    Log(() => $"Messaging: Logged on user {(_logonDetails != null && !string.IsNullOrEmpty(_logonDetails.User) ? _logonDetails.User : "unknown user")} successfully", DiagnosticsHandlers.LoggingLevel.Information, true);

                    e.IsAuthenticated = true;
                    var form = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                    if (form != null && form.ValueManager != null)
                    {
                        // Refresh this property so that any triggers using it will get fired for the fresh new logon
                        form.ValueManager.HandleBagPropertyChange(new PropertyBagChangedEventArgs(null, "Default_DC_Authenticated_Property"));
                    }

                    _networkServicesCanRun = true;
                    CreateNotificationsRegistration();
                    StartNetworkServices(CommsChangeType.EnvironmentChange);
                }
                else
                {
                    if (t.Result.ErrorException != null)
                    {
                        Log(() => $"Messaging: Failed to logon user {(_logonDetails != null && !string.IsNullOrEmpty(_logonDetails.User) ? _logonDetails.User : "unknown user")} with exception {t.Result.ErrorException.Message}");
                    }
                    else {
                        Log(() => $"Messaging: Failed to logon user {(_logonDetails != null && !string.IsNullOrEmpty(_logonDetails.User) ? _logonDetails.User : "unknown user")} with status {t.Result.StatusCode}");
                    }
                }
            });
            return result;
        }

        /// <summary>
        /// Services are stopped and disallowed first, so nothing restarts during logoff. The stop
        /// happens even when no environment is found and null is returned.
        /// </summary>
        public async Task<IRestResponse> Logoff(string environmentName = null, string customData = null)
        {
            Log(() => $"Messaging: Logging off user {(_logonDetails != null && !string.IsNullOrEmpty(_logonDetails.User) ? _logonDetails.User : "unknown user")}");
            _networkServicesCanRun = false;
            StopNetworkServices(CommsChangeType.EnvironmentChange, false, environmentName);

            var e = GetCurrentEnvironment(environmentName);
            if (e == null)
            {
                return null;
            }

            // The push registration is removed only while the environment is still authenticated
            // and holds a token, before the server logoff call.
            if (e.IsAuthenticated && e.HasToken)
            {
                // Awaited so that the deregistration is sure to be carried out
                await DeleteNotificationsRegistration().ConfigureAwait(false);
            }

            // Cleared locally before the server logoff call, so the form refresh below already
            // sees the logged-off state.
            e.IsAuthenticated = false;

            var form = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            if (form != null && form.ValueManager != null)
            {
                // Refresh this property so that any triggers using it will get fired for the fresh new logoff
                form.ValueManager.HandleBagPropertyChange(new PropertyBagChangedEventArgs(null, "Default_DC_Authenticated_Property"));
            }

            return await e.Logoff(customData);
        }

        /// <summary>
        /// Conditional GET for a reference entity. With no stored date the request asks
        /// intermediaries not to serve a cached copy. Poison detection is on only for UseQueue.
        /// </summary>
        public Task<IRestResponse<JArray>> GetReferenceData(string entityName, DateTimeOffset? lastModified, bool isLocationSpecific = false, PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.Ignore, string environmentName = null, byte version = 1)
        {
            var e = GetCurrentEnvironment(environmentName);
            var url = isLocationSpecific ? e.GetLocationReferenceDataUrl(entityName) : e.GetReferenceDataUrl(entityName);
            var req = e.CreateRequest(url, HttpMethod.Get, version);
            req.IfModifiedSince = lastModified;
            // If we don't have a last modified date then set no cache to try and get the most upto date version
            if (!lastModified.HasValue)
            {
                req.CacheControl = new CacheControlHeaderValue { NoCache = true };
            }
            req.DetectPoisonMessage(pmh == PoisonMessageHandlingOptions.UseQueue);
            Log(() => $"Sending message to {req.Url}");
            var result = ExecuteAuthenticatedRequest<JArray>(req, environmentName);
            // The logging continuation runs only when the task completes normally; faults and
            // cancellations are not logged here.
            result.ContinueWith(t => Log(() => $"Sending message to {req.Url} returned {t.Result.StatusCode}"), TaskContinuationOptions.OnlyOnRanToCompletion);
            return result;
        }

        /// <summary>
        /// Paged variant keyed by the last seen modification id, with a default page size of 100.
        /// </summary>
        public Task<IRestResponse<JArray>> GetReferenceDataWithLastModified(string entityName, int lastModifiedId, bool isLocationSpecific = false, int pageSize = 100, PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.Ignore, string environmentName = null, byte version = 1)
        {
            var e = GetCurrentEnvironment(environmentName);
            var url = isLocationSpecific ? e.GetPagedLocationReferenceDataUrl(entityName, lastModifiedId, pageSize) : e.GetPagedReferenceDataUrl(entityName, lastModifiedId, pageSize);
            var req = e.CreateRequest(url, HttpMethod.Get, version);
            req.DetectPoisonMessage(pmh == PoisonMessageHandlingOptions.UseQueue);
            Log(() => $"Sending message to {req.Url}");
            var result = ExecuteAuthenticatedRequest<JArray>(req, environmentName);
            result.ContinueWith(t => Log(() => $"Sending message to {req.Url} returned {t.Result.StatusCode}"), TaskContinuationOptions.OnlyOnRanToCompletion);
            return result;
        }

        public Task<IRestResponse<JArray>> GetDateBoundReferenceData(string entityName, DateTime? lastModifiedId, bool isLocationSpecific = false, int pageSize = 100, PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.Ignore, string environmentName = null, byte version = 1)
        {
            var e = GetCurrentEnvironment(environmentName);
            // A null date becomes DateTime.MinValue, which requests the first page from the
            // earliest possible date.
            var url = isLocationSpecific ? e.GetDateBoundPagedLocationReferenceDataUrl(entityName, lastModifiedId ?? DateTime.MinValue, pageSize) : e.GetDateBoundPagedReferenceDataUrl(entityName, lastModifiedId ?? DateTime.MinValue, pageSize);
            var req = e.CreateRequest(url, HttpMethod.Get, version);
            req.DetectPoisonMessage(pmh == PoisonMessageHandlingOptions.UseQueue);
            Log(() => $"Sending message to {req.Url}");
            var result = ExecuteAuthenticatedRequest<JArray>(req, environmentName);
            result.ContinueWith(t => Log(() => $"Sending message to {req.Url} returned {t.Result.StatusCode}"), TaskContinuationOptions.OnlyOnRanToCompletion);
            return result;
        }

        /// <summary>
        /// POSTs the JSON body, or an empty body for null data. ignoreAuth skips only the logon
        /// step of the pipeline; the broken-environment check still applies.
        /// </summary>
        public Task<IRestResponse<JArray>> LookupList(JToken data, string url, bool ignoreAuth = false, PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.Ignore, string environmentName = null, byte version = 1, string lastModifiedEntity = null)
        {
            var e = GetCurrentEnvironment(environmentName);
            var req = e.CreateRequest(url, HttpMethod.Post, version);
            req.Content = data == null ? string.Empty : data.ToString();
            req.DetectPoisonMessage(pmh == PoisonMessageHandlingOptions.UseQueue);
            req.SetLastModified(lastModifiedEntity);
            Log(() => $"Sending message to {req.Url}");
            var result = ExecuteAuthenticatedRequest<JArray>(req, environmentName, ignoreAuth);
            result.ContinueWith(t => Log(() => $"Sending message to {req.Url} returned {t.Result.StatusCode}"), TaskContinuationOptions.OnlyOnRanToCompletion);
            return result;
        }

        public Task<IRestResponse<JArray>> GetList(string url, bool ignoreAuth = false, PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.Ignore, string environmentName = null, byte version = 1, string lastModifiedEntity = null)
        {
            var e = GetCurrentEnvironment(environmentName);
            var req = e.CreateRequest(url, HttpMethod.Get, version);
            req.DetectPoisonMessage(pmh == PoisonMessageHandlingOptions.UseQueue);
            req.SetLastModified(lastModifiedEntity);
            Log(() => $"Sending message to {req.Url}");
            var result = ExecuteAuthenticatedRequest<JArray>(req, environmentName, ignoreAuth);
            result.ContinueWith(t => Log(() => $"Sending message to {req.Url} returned {t.Result.StatusCode}"), TaskContinuationOptions.OnlyOnRanToCompletion);
            return result;
        }

        /// <summary>
        /// The Last-Modified value is tracked per setting under "setting_" plus the name; for
        /// example settingName "Logo" uses the key "setting_Logo". Any non-success response returns
        /// null and leaves the stored date unchanged.
        /// </summary>
        public async Task<string> GetSettingString(string settingName, string url, string environmentName = null, byte messageVersion = 1)
        {
            var lmt = ServiceRegistry.RequireService<ILastModifiedTracker>();
            var lastModified = lmt.GetLastModified("setting_" + settingName);

            var e = GetCurrentEnvironment(environmentName);
            var req = e.CreateRequest(url, HttpMethod.Get, messageVersion);
            req.AllowedResponseContentTypes.Add("text/plain");
            req.AllowedResponseContentTypes.Add("application/json");
            req.IfModifiedSince = lastModified;
            if (!lastModified.HasValue)
            {
                req.CacheControl = new CacheControlHeaderValue { NoCache = true };
            }
            req.DetectPoisonMessage(false);
            Log(() => $"Sending message to {req.Url}");
            var result = await ExecuteAuthenticatedRequest<string>(req, environmentName);
            Log(() => $"Sending message to {req.Url} returned {result.StatusCode}");
            if (result.IsSuccess())
            {
                // The Last-Modified header from the response content is saved for the next
                // conditional request; it may be null.
                lmt.SaveLastModified("setting_" + settingName, result.ResponseMessage.Content.Headers.LastModified);
                return result.Content;
            }
            return null;
        }

        /// <summary>
        /// Same conditional flow as GetSettingString, accepting JPEG or PNG and returning the raw
        /// bytes.
        /// </summary>
        public async Task<byte[]> GetSettingImage(string settingName, string url, string environmentName = null, byte messageVersion = 1)
        {
            var lmt = ServiceRegistry.RequireService<ILastModifiedTracker>();
            var lastModified = lmt.GetLastModified("setting_" + settingName);

            var e = GetCurrentEnvironment(environmentName);
            var req = e.CreateRequest(url, HttpMethod.Get, messageVersion);
            req.AllowedResponseContentTypes.Add("image/jpeg");
            req.AllowedResponseContentTypes.Add("image/png");
            req.IfModifiedSince = lastModified;
            if (!lastModified.HasValue)
            {
                req.CacheControl = new CacheControlHeaderValue { NoCache = true };
            }
            req.DetectPoisonMessage(false);
            Log(() => $"Sending message to {req.Url}");
            var result = await ExecuteAuthenticatedRequest<byte[]>(req, environmentName);
            Log(() => $"Sending message to {req.Url} returned {result.StatusCode}");
            if (result.IsSuccess())
            {
                lmt.SaveLastModified("setting_" + settingName, result.ResponseMessage.Content.Headers.LastModified);
                return result.Data;
            }
            return null;
        }

        /// <summary>
        /// contentTypes extends the accepted response types beyond the environment's defaults.
        /// </summary>
        public Task<IRestResponse<JObject>> GetObject(string url, bool ignoreAuth = false, PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.Ignore, string environmentName = null, byte version = 1, string lastModifiedEntity = null, List<string> contentTypes = null)
        {
            var e = GetCurrentEnvironment(environmentName);
            var req = e.CreateRequest(url, HttpMethod.Get, version);
            if (contentTypes != null)
            {
                foreach (var contentType in contentTypes)
                {
                    req.AllowedResponseContentTypes.Add(contentType);
                }
            }
            req.DetectPoisonMessage(pmh == PoisonMessageHandlingOptions.UseQueue);
            req.SetLastModified(lastModifiedEntity);
            Log(() => $"Sending message to {req.Url}");
            var result = ExecuteAuthenticatedRequest<JObject>(req, environmentName, ignoreAuth);
            result.ContinueWith(t => Log(() => $"Sending message to {req.Url} returned {t.Result.StatusCode}"), TaskContinuationOptions.OnlyOnRanToCompletion);
            return result;
        }

        /// <summary>
        /// Registers the device for push notifications against the default environment. It needs a
        /// push service and logon details, and otherwise returns without doing anything.
        /// </summary>
        public async Task CreateNotificationsRegistration()
        {
            var notificationService = ServiceRegistry.RequestService<IPushNotificationService>();
            if (notificationService == null)
            {
                return;
            }
            if (this._logonDetails == null)
            {
                return;
            }

            var e = GetCurrentEnvironment(null);
            IRestRequest request;
            // Environments with custom registration build their own request. A null request from
            // them clears the registration id.
            if (e.CustomNotificationRegistration)
            {
                request = e.CreateNotificationRegistration(notificationService);
            }
            else
            {
                var notificationRegistration = new NotificationRegistration
                {
                    User = _logonDetails.User,
                    Location = _logonDetails.Location,
                    Platform = _deviceInfoService.Platform,
                    SerialNumber = _deviceInfoService.SerialNumber,
                    NotificationToken = notificationService.NotificationToken
                };
                // The standard registration is a version 1 JSON POST of the user, location,
                // platform, serial number and push token.
                request = new RestRequest($"api/notificationregistrations", HttpMethod.Post, "application/json")
                {
                    Content = notificationRegistration.SerializeToJsonString(),
                    ContentType = Framework.RestClient.RestClient.MediaType(1)
                };
                request.DetectPoisonMessage(false);
                request.AllowedResponseContentTypes.Add(Framework.RestClient.RestClient.MediaType(1));
            }
            try
            {
                if (request != null)
                {
                    var response = await ExecuteAuthenticatedRequest<NotificationRegistration>(request);
                    // A response without data leaves an empty id, so
                    // DeleteNotificationsRegistration will later skip the delete.
                    _notificationRegistrationId = response.Data != null ? response.Data.RegistrationId : string.Empty;
                }
                else
                {
                    _notificationRegistrationId = string.Empty;
                }
            }
            catch (Exception ex)
            {
                var logger = ServiceRegistry.RequestService<ILoggingHandler>();
                logger?.LogMessage(DiagnosticsHandlers.LoggingLevel.Error, ex.Message);
                logger?.LogMessage(DiagnosticsHandlers.LoggingLevel.Error, ex.StackTrace);
                _notificationRegistrationId = string.Empty;
            }
        }

        /// <summary>
        /// Returns null without sending when there is no stored id, or when a custom environment
        /// produces no request.
        /// </summary>
        public async Task<IRestResponse> DeleteNotificationsRegistration()
        {
            if (_notificationRegistrationId == null || string.IsNullOrEmpty(_notificationRegistrationId))
            {
                return null;
            }
            var e = GetCurrentEnvironment(null);
            IRestRequest request;
            if (e.CustomNotificationRegistration)
            {
                request = e.DeleteNotificationRegistration(_notificationRegistrationId);
            }
            else
            {
                request = new RestRequest($"api/notificationregistrations/{_notificationRegistrationId}", HttpMethod.Delete, "application/json");
                request.DetectPoisonMessage(false);
            }
            if (request != null)
            {
                Log(() => $"Sending message to {request.Url}");
                var result = await ExecuteAuthenticatedRequest(request);
                Log(() => $"Sending message to {request.Url} returned {result.StatusCode}");
                return result;
            }
            return null;
        }

        /// <summary>
        /// Sends immediately rather than queuing. Any message type other than Put, Patch or Delete
        /// is sent as POST.
        /// </summary>
        public async Task<IRestResponse> PostData(JToken msgData, string url, PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.UseQueue, string environmentName = null, byte version = 1, bool noAuthorization = false, CommsMessageType messageType = CommsMessageType.Post, MultiPartInfo multiPartInfo = null, List<string> contentTypes = null, string headerData = null)
        {
            var httpVerb = HttpMethod.Post;
            switch (messageType)
            {
                case CommsMessageType.Put:
                    httpVerb = HttpMethod.Put;
                    break;
                case CommsMessageType.Patch:
                    httpVerb = new HttpMethod("PATCH");
                    break;
                case CommsMessageType.Delete:
                    httpVerb = HttpMethod.Delete;
                    break;
            }
            var e = GetCurrentEnvironment(environmentName);
            var req = e.CreateRequest(url, httpVerb, version);
            if (contentTypes != null)
            {
                foreach (var contentType in contentTypes)
                {
                    req.AllowedResponseContentTypes.Add(contentType);
                }
            }
            // For multipart requests the file name is read from the current process's property
            // bag. The header is built from that process, and both are skipped when no process is
            // current.
            if (multiPartInfo != null)
            {
                req.MultipartContent = true;
                req.MultipartContentName = multiPartInfo.MultipartContentName;
                req.ContentType = multiPartInfo.MultipartContentType;
                req.MultipartHeaderName = multiPartInfo.MultipartHeaderName;
                var current = ServiceRegistry.RequestInstance<IDynamicFormViewModelShared>()?.CurrentProcess;
                if (current != null)
                {
                    var fileName = current.PropertyBag[multiPartInfo.MultipartFileNameProperty];
                    if (fileName != null)
                    {
                        req.MultipartFileName = fileName.ToString();
                    }
                    req.MultipartHeader = await multiPartInfo.MultipartHeaderBuilder.BuildMessage(EvaluationContext.Create(current, null, null));
                }
            }
            if (headerData != null)
            {
                AttachCustomHeaders(req, headerData);
            }
            req.Content = msgData == null ? string.Empty : msgData.ToString();
            req.DetectPoisonMessage(pmh == PoisonMessageHandlingOptions.UseQueue);
            Log(() => $"Sending message to {req.Url}");
            // noAuthorization is passed as ignoreAuth, so it skips only the logon step.
            var result = await ExecuteAuthenticatedRequest(req, environmentName, noAuthorization);
            Log(() => $"Sending message to {req.Url} returned {result.StatusCode}");
            return result;
        }

        /// <summary>
        /// Expects a JSON array of Item1/Item2 pairs, for example [{"Item1":"X-Key","Item2":"v"}],
        /// the shape Json.NET uses for Tuple. Malformed data adds no headers and the error is
        /// swallowed.
        /// </summary>
        private void AttachCustomHeaders(RestRequest req, string headerData)
        {
            try
            {
                var headers = JsonConvert.DeserializeObject<List<Tuple<string, string>>>(headerData);
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        req.AddHeader(header.Item1, header.Item2);
                    }
                }
            }
            catch
            {
                // Ignore
            }
        }

        /// <summary>
        /// Immediate DELETE with an optional JSON body; only the success of the response is
        /// reported.
        /// </summary>
        public async Task<bool> SendDelete(JToken msgData, string url, PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.UseQueue, string environmentName = null, byte version = 1)
        {
            var e = GetCurrentEnvironment(environmentName);
            var request = e.CreateRequest(url, HttpMethod.Delete, version);
            request.Content = msgData == null ? string.Empty : msgData.ToString();
            request.DetectPoisonMessage(pmh == PoisonMessageHandlingOptions.UseQueue);
            Log(() => $"Sending message to {request.Url}");
            var result = await ExecuteAuthenticatedRequest(request, environmentName);
            Log(() => $"Sending message to {request.Url} returned {result.StatusCode}");
            return result.IsSuccess();
        }

        /// <summary>
        /// Looked up lazily and cached once found. While no logger is registered, each access
        /// queries the registry again.
        /// </summary>
        private ILoggingHandler Logger
        {
            get
            {
                if (_logger == null)
                {
                    _logger = ServiceRegistry.RequestService<ILoggingHandler>();
                }
                return _logger;
            }
        }

        /// <summary>
        /// Forces the next Logger access to query the registry again.
        /// </summary>
        public void ResetLogger()
        {
            _logger = null;
        }

        /// <summary>
        /// Refreshes the token on the default environment only.
        /// </summary>
        public async Task RefreshToken()
        {
            var e = GetCurrentEnvironment(null);
            if (e != null)
            {
                await e.RefreshAuthToken();
            }
        }

        /// <summary>
        /// Queues a prepared message after stamping it with the environment's logon id, location
        /// and session. If the user is missing, the message is dropped and AuthenticationFailed
        /// fires instead.
        /// </summary>
        public void EnqueueMessage(CommsMessage messageData)
        {
            var e = GetCurrentEnvironment(messageData.EnvironmentName);
            if (e.RequiresLogonDetails)
            {
                if (_logonDetails == null || string.IsNullOrEmpty(_logonDetails.User))
                {
                    if (Logger != null)
                    {
                        Logger.LogMessage(DiagnosticsHandlers.LoggingLevel.Error, $"Message created with { (_logonDetails == null ? "no logon details" : "no logged on user")}");
                    }
                    FireAuthenticationFailed("User has been logged off");
                    return;
                }
            }
            var logonId = e.GetLogonId();
            if (string.IsNullOrEmpty(logonId))
            {
                if (Logger != null)
                {
                    Logger.LogMessage(DiagnosticsHandlers.LoggingLevel.Error, $"Message created with no logged on user for environment {messageData.EnvironmentName ?? "default"}");
                }
                FireAuthenticationFailed("User has been logged off");
                return;
            }
            messageData.UserName = logonId;
            messageData.Location = e.GetLocation();
            messageData.UserSessionId = e.UserSessionId;
            // A background logon starts when services are stopped and the environment needs one,
            // unless the server has marked it unauthorized. The message is queued whether or not
            // that logon succeeds.
            if (!_servicesRunning && e.RequiresLogon && !e.IsUnauthorized)
            {
                ProcessLogon(e);
            }
            _syncManager.QueueMessage(messageData);
        }

        /// <summary>
        /// Builds and queues a message, returning false when it was dropped for a missing user.
        /// Unlike EnqueueMessage, it triggers a logon even for an unauthorized environment.
        /// </summary>
        public bool SendMessage(JToken msgData, string url, CommsMessageType messageType = CommsMessageType.Post, PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.UseQueue, string environmentName = null, byte version = 1, bool requiresWifi = false)
        {
            var e = GetCurrentEnvironment(environmentName);
            if (e.RequiresLogonDetails)
            {
                if (_logonDetails == null || string.IsNullOrEmpty(_logonDetails.User))
                {
                    if (Logger != null)
                    {
                        Logger.LogMessage(DiagnosticsHandlers.LoggingLevel.Error, $"Message created with { (_logonDetails == null ? "no logon details" : "no logged on user")}");
                    }
                    FireAuthenticationFailed("Device has been logged off");
                    return false;
                }
            }
            var logonId = e.GetLogonId();
            if (string.IsNullOrEmpty(logonId))
            {
                if (Logger != null)
                {
                    Logger.LogMessage(DiagnosticsHandlers.LoggingLevel.Error, $"Message created with no logged on user for environment {environmentName ?? "default"}");
                }
                FireAuthenticationFailed("Device has been logged off");
                return false;
            }
            var message = new CommsMessage
            {
                Uri = url,
                JsonBody = msgData == null ? string.Empty : msgData.ToString(),
                Version = version,
                UserName = logonId,
                MessageType = messageType,
                PoisonMessageHandling = pmh,
                EnvironmentName = environmentName,
                RequiresWifi = requiresWifi,
                Location = e.GetLocation(),
                UserSessionId = e.UserSessionId
            };
            if (!_servicesRunning && e.RequiresLogon)
            {
                ProcessLogon(e);
            }
            _syncManager.QueueMessage(message);
            return true;
        }

        /// <summary>
        /// Called by the message sender for each queued message. It returns true on success, or
        /// when handling is Delete, so those messages count as done even after a failed send.
        /// </summary>
        private async Task<bool> SendMessage(CommsMessage message)
        {
            var vm = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            // Diagnostics are written into the property bag only while the comms diagnostics
            // process is the current process.
            var log = vm != null && vm.CurrentProcess != null && vm.CurrentProcess.ProcessId == "Default_Debug_Comms_Diagnostics_Process";
            var httpVerb = HttpMethod.Post;
            switch (message.MessageType)
            {
                case CommsMessageType.Put:
                    httpVerb = HttpMethod.Put;
                    break;
                case CommsMessageType.Patch:
                    httpVerb = new HttpMethod("PATCH");
                    break;
                case CommsMessageType.Delete:
                    httpVerb = HttpMethod.Delete;
                    break;
            }
            var e = GetCurrentEnvironment(message.EnvironmentName);
            var username = message.UserName;
            // An empty name or the literal "LogonId" is replaced with the default environment's
            // logon id. The replacement is used only in log lines; the request below is built from
            // message.UserName as stored.
            if (string.IsNullOrEmpty(username) || username == "LogonId")
            {
                username = GetCurrentEnvironment(string.Empty)?.GetLogonId();

                Log(() => $"Username is missing from the message, use the default environment username {username}");
            }
            var req = e.CreateRequest(message.Uri, httpVerb, message.Version, message.UserName, message.Location, message.UserSessionId);
            if (!string.IsNullOrEmpty(message.ContentType))
            {
                req.AllowedResponseContentTypes.Add(message.ContentType);
            }
            req.DetectPoisonMessage(message.PoisonMessageHandling == PoisonMessageHandlingOptions.UseQueue);
            req.Content = message.JsonBody ?? string.Empty;
            if (!string.IsNullOrEmpty(message.CustomHeaders))
            {
                AttachCustomHeaders(req, message.CustomHeaders);
            }
            if (log)
            {
                // Previous four message information
                vm.CurrentProcess.PropertyBag.UpdateBag("Default_Debug_Comms_User", message.UserName, PropertyBag.PropertyBagUpdateType.Default);
                vm.CurrentProcess.PropertyBag.UpdateBag("Default_Debug_Comms_PoisonHandling", message.PoisonMessageHandling.ToString(), PropertyBag.PropertyBagUpdateType.Default);
                vm.CurrentProcess.PropertyBag.UpdateBag("Default_Debug_Comms_Uri", message.Uri, PropertyBag.PropertyBagUpdateType.Default);
                // Payload size is counted in characters of the JSON body, with 0 for an empty
                // body.
                vm.CurrentProcess.PropertyBag.UpdateBag("Default_Debug_Comms_PayloadSize", string.IsNullOrEmpty(message.JsonBody) ? 0 : message.JsonBody.Length, PropertyBag.PropertyBagUpdateType.Default);
            }
            Log(() => $"Messaging: Sending message for {username} of size {(string.IsNullOrEmpty(message.JsonBody) ? 0 : message.JsonBody.Length)} to {message.Uri}");
            var result = await ExecuteAuthenticatedRequest(req, message.EnvironmentName);
            if (log)
            {
                // Last message result information
                vm.CurrentProcess.PropertyBag.UpdateBag("Default_Debug_Comms_Result_Status", result.StatusCode, PropertyBag.PropertyBagUpdateType.Default);
                vm.CurrentProcess.PropertyBag.UpdateBag("Default_Debug_Comms_Result_Message", result.ResponseMessage , PropertyBag.PropertyBagUpdateType.Default);
            }
            Log(() => $"Messaging: Sending message for {username} to {message.Uri} returned {result.StatusCode}");
            if (result.ErrorException != null)
            {
                Log(() => $"Messaging: Message for {username} to {message.Uri} had error {result.ErrorException.Message ?? "unknown"}");
            }
            // A successful message with a cleanup id raises a CommsMessageProcessed action
            // carrying the parsed cleanup data, or null data when there is none.
            if (result.IsSuccess() && !string.IsNullOrEmpty(message.CleanupId))
            {
                JObject data = null;
                if (!string.IsNullOrEmpty(message.CleanupData))
                {
                    data = message.CleanupData.ParseJsonIgnoreLineInfo();
                }
                vm?.ProcessEvent(new DynamicFormAction(ActionType.CommsMessageProcessed) { Identifier = message.CleanupId, Data = data });
            }
            return result.IsSuccess() || message.PoisonMessageHandling == PoisonMessageHandlingOptions.Delete;
        }

        /// <summary>
        /// Filter used by the message sender. The environment must be authenticated with a logon
        /// id, and Wi-Fi-only messages wait for Wi-Fi.
        /// </summary>
        private bool MessageShouldBeSent(CommsMessage message)
        {
            var e = GetCurrentEnvironment(message.EnvironmentName);
            if (e == null || !e.IsAuthenticated)
            {
                return false;
            }
            var logonId = e.GetLogonId();
            if (string.IsNullOrEmpty(logonId))
            {
                return false;
            }
            if (message.RequiresWifi)
            {
                if (_networkInfoService == null || _networkInfoService.InternetConnectionStatus() != NetworkStatus.ReachableViaWiFiNetwork)
                {
                    return false;
                }
            }
            // Servers at 21.1 or above accept any user's message. For example, a message from
            // another user is sent to 21.1 but held for 20.4.
            if (e.ServerVersion != null && e.ServerVersion >= new Version(21, 1))
            {
                // Poison handling means that queue won't jam.
                return true;
            }
            // Older servers need a case-insensitive user match or the "LogonId" placeholder; for
            // example "jsmith" against logon "JSmith" is sent.
            return string.Equals(message.UserName, logonId, StringComparison.OrdinalIgnoreCase) || message.UserName == "LogonId";
        }

        /// <summary>
        /// Stricter than MessageShouldBeSent: the names must match ignoring case, and an empty name
        /// or logon id gives false. The "LogonId" placeholder does not count as a match.
        /// </summary>
        private bool MessageIsForUser(CommsMessage message)
        {
            var e = GetCurrentEnvironment(message.EnvironmentName);
            var logonId = e.GetLogonId();
            if (string.IsNullOrEmpty(logonId) || string.IsNullOrEmpty(message.UserName))
            {
                return false;
            }
            return string.Equals(message.UserName, logonId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The logon runs first so that a logon which leaves the environment broken is caught
        /// before sending. A broken environment pauses the services with its retry hint and returns
        /// BadRequest without contacting the server.
        /// </summary>
        private async Task<IRestResponse<T>> ExecuteAuthenticatedRequest<T>(IRestRequest request, string environmentName = null, bool ignoreAuth = false)
        {
            var e = GetCurrentEnvironment(environmentName);
            if (e.RequiresLogon && !ignoreAuth)
            {
                // Ensure we are logged on if there is an authentication intervention that needs to be processed
                await ProcessLogon(e);
            }
            if (e.IsBroken)
            {
                StopNetworkServices(CommsChangeType.EnvironmentDown, false, null, e.GetBrokenRetry());
                return await RestResponse<T>.BadRequest<T>(request);
            }
            return await ExecuteRequest<T>(request, environmentName);
        }

        /// <summary>
        /// Non-generic twin of the method above with the same order of steps.
        /// </summary>
        private async Task<IRestResponse> ExecuteAuthenticatedRequest(IRestRequest request, string environmentName = null, bool ignoreAuth = false)
        {
            var e = GetCurrentEnvironment(environmentName);
            if (e.RequiresLogon && !ignoreAuth)
            {
                // Ensure we are logged on if there is an authentication intervention that needs to be processed
                await ProcessLogon(e);
            }
            if (e.IsBroken)
            {
                StopNetworkServices(CommsChangeType.EnvironmentDown, false, null, e.GetBrokenRetry());
                return RestResponse.BadRequest;
            }
            return await ExecuteRequest(request, environmentName);
        }

        /// <summary>
        /// Each call gets a fresh client from the environment, which prepares the request and then
        /// post-processes the response. A response that breaks the environment pauses the services,
        /// but the response is still returned.
        /// </summary>
        private async Task<IRestResponse<T>> ExecuteRequest<T>(IRestRequest request, string environmentName = null)
        {
            var e = GetCurrentEnvironment(environmentName);
            var client = e.CreateRestClient();
            e.PrepareRequest(request);
            var response = await client.ExecuteAsync<T>(request, e);
            var verified = await e.HandleResponse(response, request);
            if (e.IsBroken)
            {
                StopNetworkServices(CommsChangeType.EnvironmentDown, false, null, e.GetBrokenRetry());
            }
            return verified;
        }

        private async Task<IRestResponse> ExecuteRequest(IRestRequest request, string environmentName = null)
        {
            var e = GetCurrentEnvironment(environmentName);
            var client = e.CreateRestClient();
            e.PrepareRequest(request);
            var response = await client.ExecuteAsync(request, null, e);
            var verified = await e.HandleResponse(response, request);
            if (e.IsBroken)
            {
                StopNetworkServices(CommsChangeType.EnvironmentDown, false, null, e.GetBrokenRetry());
            }
            return verified;
        }

        private string _baseUrl = string.Empty;
        private ILoggingHandler _logger;

        /// <summary>
        /// Reacts only to real status changes. It restarts the sync queue on gaining or losing
        /// Wi-Fi, resumes or re-logs on when coming online, and pauses when going offline.
        /// </summary>
        private void NetworkInfoService_ConnectionChanged(object sender, NetworkChangeEventArgs e)
        {
            var validOnLineStatus = new[]
            {
                NetworkStatus.ReachableViaCarrierDataNetwork,
                NetworkStatus.ReachableViaWiFiNetwork,
                NetworkStatus.ReachableViaOther
            };
            if (e.CurrentNetworkStatus == e.PreviousNetworkStatus)
            {
                return;
            }

            var ma = GetCurrentEnvironment(null);
            // The sync manager restarts only for an authenticated default environment, and only
            // when Wi-Fi is gained or lost. Carrier to Wi-Fi or Wi-Fi to carrier restarts it;
            // carrier to other does not.
            if (ma.IsAuthenticated && _syncManager != null)
            {
                if ((e.CurrentNetworkStatus != NetworkStatus.NotReachable && e.PreviousNetworkStatus != NetworkStatus.ReachableViaWiFiNetwork && e.CurrentNetworkStatus == NetworkStatus.ReachableViaWiFiNetwork)
                    || (e.PreviousNetworkStatus == NetworkStatus.ReachableViaWiFiNetwork && e.CurrentNetworkStatus != NetworkStatus.ReachableViaWiFiNetwork))
                {
                    _syncManager.Stop();
                    _syncManager.Start();
                }
            }
            Log(() => $"Messaging: HH network status changed from {e.PreviousNetworkStatus} to {e.CurrentNetworkStatus}");
            // Only a change from NotReachable to an online status counts as coming online; moves
            // between other statuses skip both branches.
            if (e.PreviousNetworkStatus == NetworkStatus.NotReachable && validOnLineStatus.Contains(e.CurrentNetworkStatus))
            {
                if (ma != null && ma.RequiresLogon)
                {
                    // A re-logon replays the stored details on the default environment; without a
                    // stored user nothing happens.
                    if (_logonDetails != null && !string.IsNullOrEmpty(_logonDetails.User))
                    {
                        Log(() => $"Messaging: Re-logon as {(_logonDetails != null && !string.IsNullOrEmpty(_logonDetails.User) ? _logonDetails.User : "unknown user")}");

                        Logon(_logonDetails.User, _logonDetails.Location, _logonDetails.Password, _logonDetails.CustomData);
                    }
                }
                else
                {
                    // NetworkChange makes comms services Resume rather than Start. The start pass
                    // still requires a prior logon through the allow flag.
                    StartNetworkServices(CommsChangeType.NetworkChange, true);
                }
            }
            else if (e.CurrentNetworkStatus == NetworkStatus.NotReachable && validOnLineStatus.Contains(e.PreviousNetworkStatus))
            {
                // NetworkChange makes comms services Pause rather than Stop, so Resume can
                // continue them later.
                StopNetworkServices(CommsChangeType.NetworkChange, true);
            }
        }

        /// <summary>
        /// Starts polling, then sync, then custom services under the lock. It requires the allow
        /// flag and a connection. It runs when services are stopped, or whenever an environment
        /// name is given.
        /// </summary>
        private void StartNetworkServices(CommsChangeType changeType, bool showNotification = false, string environmentName = null)
        {
            lock (_serviceStateLock)
            {
                if (_networkServicesCanRun && _networkInfoService.IsConnected)
                {
                    if (!_servicesRunning || !string.IsNullOrEmpty(environmentName))
                    {
                        StartNetworkService(changeType, environmentName, _pollingManager);
                        StartNetworkService(changeType, environmentName, _syncManager);
                        foreach (var service in _customServices)
                        {
                            StartNetworkService(changeType, environmentName, service);
                        }
                        // Set after the loop so that StartNetworkService still sees the old value
                        // and does not start plain services twice.
                        _servicesRunning = true;
                        var vm = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                        if (vm != null && vm.ValueManager != null)
                        {
                            vm.ValueManager.HandleBagPropertyChange(new PropertyBagChangedEventArgs(null, "Default_DC_Comms_State_Property"));
                        }

                        if (showNotification)
                        {
                            var notificationService = ServiceRegistry.RequestService<INotificationService>();
                            notificationService?.ShowNotification(LocaleHelper.GetMessage(SystemMessages.NetworkSyncEstablishedMessages));
                        }
                        return;
                    }
                }
                // Reached when the pass was refused, including when services are already running
                // and no environment name was given.
                Log(() => $"Messaging: Cannot start network services: {_networkServicesCanRun} {_networkInfoService.IsConnected} {_servicesRunning} {environmentName ?? "none"}");
            }
        }

        /// <summary>
        /// Comms services Resume on a network change and Start for the environment otherwise. Plain
        /// services start only when the pass is not a repeat.
        /// </summary>
        private void StartNetworkService(CommsChangeType changeType, string environmentName, IService service)
        {
            Log(() => $"Starting network service: {service.GetType().Name}");
            if (service is ICommsService)
            {
                if (changeType == CommsChangeType.NetworkChange)
                {
                    ((ICommsService)service).Resume();
                }
                else
                {
                    ((ICommsService)service).Start(environmentName);
                }
            }
            else
            {
                if (!_servicesRunning)
                {
                    service.Start();
                }
            }
        }

        /// <summary>
        /// Stops sync before polling, the reverse of the start order. The lost-sync notification is
        /// shown even when no services are running.
        /// </summary>
        private void StopNetworkServices(CommsChangeType changeType, bool showNotification = false, string environmentName = null, int? brokenRetry = null)
        {
            lock (_serviceStateLock)
            {
                if (showNotification)
                {
                    var notificationService = ServiceRegistry.RequestService<INotificationService>();
                    if (notificationService != null)
                    {
                        notificationService.ShowNotification(LocaleHelper.GetMessage(SystemMessages.NetworkSyncLostMessages));
                    }
                }
                if (_servicesRunning || !string.IsNullOrEmpty(environmentName))
                {
                    StopService(changeType, environmentName, brokenRetry, _syncManager);
                    StopService(changeType, environmentName, brokenRetry, _pollingManager);
                    foreach (var service in _customServices)
                    {
                        StopService(changeType, environmentName, brokenRetry, service);
                    }
                    // After any stop pass the services read as stopped, including after a pause.
                    _servicesRunning = false;
                    var vm = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                    if (vm != null && vm.ValueManager != null)
                    {
                        vm.ValueManager.HandleBagPropertyChange(new PropertyBagChangedEventArgs(null, "Default_DC_Comms_State_Property"));
                    }
                }
            }
        }

        /// <summary>
        /// Comms services Pause on a network change or when the environment is down, passing
        /// whether the environment is down and the retry hint. Any other change type makes them
        /// Stop for the environment.
        /// </summary>
        private void StopService(CommsChangeType changeType, string environmentName, int? brokenRetry, IService service)
        {
            Log(() => $"Stopping network service: {service.GetType().Name}. _serviceRunning - {_servicesRunning} ");
            if (service is ICommsService)
            {
                if (changeType == CommsChangeType.NetworkChange || changeType == CommsChangeType.EnvironmentDown)
                {
                    Log(() => $"attempting to reconnect ? {changeType == CommsChangeType.EnvironmentDown} ");
                    ((ICommsService)service).Pause(changeType == CommsChangeType.EnvironmentDown, brokenRetry);
                }
                else
                {
                    ((ICommsService)service).Stop(environmentName);
                }
            }
            else
            {
                if (_servicesRunning)
                {
                    service.Stop();
                }
            }
        }

        /// <summary>
        /// Stops only the BackgroundManager entries in the fixed array and leaves both flags
        /// unchanged, so ServicesRunning can still read true.
        /// </summary>
        public void StopMessageServices()
        {
            lock (_serviceStateLock)
            {
                if (_networkServices != null)
                {
                    foreach (var service in _networkServices)
                    {
                        if (service is BackgroundManager)
                        {
                            Logger?.LogMessage(DiagnosticsHandlers.LoggingLevel.Information, "Force stopping sending messages.");
                            service.Stop();
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            _networkInfoService.ConnectionChanged -= NetworkInfoService_ConnectionChanged;
        }

        public void FireAuthenticationSuccess()
        {
            // Raised with this instance as sender and null event data.
            AuthenticationSuccess?.Invoke(this, null);
        }

        public void FireAuthenticationFailed(string error)
        {
            AuthenticationFailed?.Invoke(this, new AuthenticationFailedEventArgs(error));
        }

        /// <summary>
        /// The builder runs only when a logger exists and logging is enabled, so message strings
        /// are not built otherwise.
        /// </summary>
        private void Log(Func<string> builder, DiagnosticsHandlers.LoggingLevel level = DiagnosticsHandlers.LoggingLevel.Information, bool sendCacheLog = false)
        {
            if (Logger != null && (Logger.LogFrameworkEvents || LogAreaHelper.ShouldLog(LogAreas.Messaging)))
            {
                Logger.LogMessage(level, builder(), null, sendCacheLog);
            }
        }
    }
}
