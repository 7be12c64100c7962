/*
 * An IntentService that reads the current Firebase instance-id token on its worker thread and
 * hands it to the registered INotificationTokenHost. If the server API reports an authenticated
 * session, it then creates the notification registration on the server. Any exception is logged,
 * passed to ExceptionHandler, and the host's registration id is reset to null. If no host is
 * registered, nothing happens.
 */
using System;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Gms.Common;
using Firebase.Iid;
using Smartphone.App.Android.Framework;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.SAL;

namespace Smartphone.App.Android.Business.Android.Services.FCM
{
    [Service(Exported=false)]
    public class FcmRegistrationService : IntentService
    {
        /// <summary>
        /// Executed within a background worker thread
        /// </summary>
        /// <param name="intent">Intent.</param>
        protected override void OnHandleIntent(Intent intent)
        {
            var host = ServiceRegistry.RequestService<INotificationTokenHost>();

            if (host != null)
            {
                try
                {
                    var token = FirebaseInstanceId.Instance?.Token;
                    // Only whether a token exists is logged. A null token, when Instance is null
                    // or no token is available yet, is still passed to the host.
                    Log.Debug("Fluid", $"token received: {token != null}");
                    host.SetRegistrationId(token);

                    var api = ServiceRegistry.RequireService<IServerApi>();
                    if (api != null && api.IsAuthenticated())
                    {
                        api.CreateNotificationsRegistration();
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Fluid", e.Message);
                    Log.Error("Fluid", e.StackTrace);
                    ExceptionHandler.ProcessException(e);
                    // This keeps the host from holding the token set above after a later step
                    // failed.
                    host.SetRegistrationId(null);
                }
            }
        }
    }
}
