// Stand-in for Microsoft.AppCenter's AppCenter entry point (App Center SDK, not served by NuGet here).
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static readonly List<Type> _services = new List<Type>();

        public static void Start(string appSecret, params Type[] services)
        {
            lock (_services)
            {
                foreach (var service in services)
                {
                    if (!_services.Contains(service))
                        _services.Add(service);
                }
            }
        }

        internal static bool IsStarted(Type service)
        {
            lock (_services)
                return _services.Contains(service);
        }
    }
}
