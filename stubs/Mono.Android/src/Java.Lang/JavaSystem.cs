// Stand-in for java.lang.System and java.lang.Math (Mono.Android): the members the app calls.
namespace Java.Lang
{
    public static partial class JavaSystem
    {
        /// <summary>A system property; the proxy properties follow the host's http_proxy setting, others are unset.</summary>
        public static string GetProperty(string name)
        {
            var proxy = System.Environment.GetEnvironmentVariable("http_proxy") ?? System.Environment.GetEnvironmentVariable("HTTP_PROXY");
            if (!System.Uri.TryCreate(proxy, System.UriKind.Absolute, out var uri))
                return null;
            return name switch
            {
                "http.proxyHost" => uri.Host,
                "http.proxyPort" => uri.Port.ToString(System.Globalization.CultureInfo.InvariantCulture),
                _ => null,
            };
        }
    }

    public static partial class Math
    {
        public static float Abs(float a) => System.Math.Abs(a);
    }
}
