// Stand-in for what reaches the phone from outside: Firebase's push messages and token refreshes, and the network (and its proxy) the phone is on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;

namespace AndroidHost
{
    public sealed partial class Host
    {
        /// <summary>
        /// push &lt;type&gt; &lt;text&gt; [&lt;actionData JSON&gt;]: Firebase hands the app a data message {type, msg, actionData};
        /// push token: Firebase gives the app a new registration token.
        /// </summary>
        private string Push(string rest)
        {
            var type = Split(rest, out string more);
            if (type.Length == 0)
            {
                return "push takes a message type and its text, or token";
            }
            if (type == "token" && more.Length == 0)
            {
                Firebase.Iid.FirebaseInstanceId.Instance.Refresh();
                return Deliver("com.google.firebase.INSTANCE_ID_EVENT", service => ((Firebase.Iid.FirebaseInstanceIdService)service).OnTokenRefresh());
            }
            var data = new Dictionary<string, string> { ["type"] = type, ["msg"] = Split(more, out string actionData) };
            if (actionData.Length > 0)
            {
                data["actionData"] = actionData;
            }
            return Deliver("com.google.firebase.MESSAGING_EVENT", service => ((Firebase.Messaging.FirebaseMessagingService)service).OnMessageReceived(new Firebase.Messaging.RemoteMessage(data)));
        }

        /// <summary>
        /// Firebase's part: the app's service whose intent filter takes <paramref name="action"/> is made once (OnCreate), then
        /// gets the call on a worker thread, as Firebase calls it; what it throws crashes the app.
        /// </summary>
        private string Deliver(string action, Action<Service> call)
        {
            return Ui.Invoke(() =>
            {
                var type = Marked<ServiceAttribute>(a => true).FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)));
                if (type == null)
                {
                    return $"the app has no service for {action}";
                }
                if (!_services.TryGetValue(type, out var service))
                {
                    service = (Service)Activator.CreateInstance(type, true);
                    _services[type] = service;
                    service.OnCreate();
                }
                Task.Run(() =>
                {
                    try
                    {
                        call(service);
                    }
                    catch (Exception e)
                    {
                        Crash(e);
                    }
                });
                return null;
            });
        }

        /// <summary>
        /// network wifi|mobile|none [proxy &lt;host&gt;:&lt;port&gt;]: the phone is on that network, with that proxy (none when not given);
        /// Android broadcasts CONNECTIVITY_CHANGE (its extras say whether there is a network), then PROXY_CHANGE.
        /// </summary>
        private string Network(string rest)
        {
            var kind = Split(rest, out string more);
            var proxy = Split(more, out string address);
            int colon = address.LastIndexOf(':');
            if (!new[] { "wifi", "mobile", "none" }.Contains(kind) || (proxy.Length > 0 && (proxy != "proxy" || colon <= 0 || !int.TryParse(address.Substring(colon + 1), out _))))
            {
                return "network takes wifi, mobile or none, then proxy <host>:<port> when the network has one";
            }
            ConnectivityManager.SetActiveNetwork(kind == "wifi" ? ConnectivityType.Wifi : kind == "mobile" ? ConnectivityType.Mobile : (ConnectivityType?)null);
            ConnectivityManager.SetDefaultProxy(colon > 0 ? address.Substring(0, colon) : null, colon > 0 ? int.Parse(address.Substring(colon + 1)) : 0);
            SendBroadcast(Application.Context, new Intent(ConnectivityManager.ConnectivityAction).PutExtra("noConnectivity", kind == "none"));
            SendBroadcast(Application.Context, new Intent(Intent.ActionProxyChange));
            return null;
        }
    }
}
