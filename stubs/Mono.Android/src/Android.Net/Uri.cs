// Stand-in for Android.Net.Uri (Mono.Android): an immutable URI reference, parsed as Android does (scheme, authority, path, query, fragment).
using System;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.Net
{
    public abstract partial class Uri : Java.Lang.Object, IParcelable
    {
        protected Uri()
        {
        }

        protected Uri(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract string Scheme { get; }

        public abstract string Authority { get; }

        public abstract string Host { get; }

        /// <summary>The path (null for an opaque URI such as "tel:123").</summary>
        public abstract string Path { get; }

        public abstract string Query { get; }

        public abstract string Fragment { get; }

        public abstract string SchemeSpecificPart { get; }

        public string LastPathSegment => Path?.Split('/').LastOrDefault(segment => segment.Length > 0);

        public static Uri Parse(string uriString) => new StringUri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        public static Uri FromParts(string scheme, string ssp, string fragment) =>
            new StringUri(scheme + ":" + System.Uri.EscapeDataString(ssp ?? string.Empty) + (fragment == null ? string.Empty : "#" + System.Uri.EscapeDataString(fragment)));

        public static Uri WithAppendedPath(Uri baseUri, string pathSegment)
        {
            var text = baseUri.ToString();
            var cut = text.IndexOfAny(new[] { '?', '#' });
            var head = cut < 0 ? text : text.Substring(0, cut);
            var tail = cut < 0 ? string.Empty : text.Substring(cut);
            return new StringUri(head.TrimEnd('/') + "/" + System.Uri.EscapeDataString(pathSegment).Replace("%2F", "/") + tail);
        }

        public int DescribeContents() => 0;

        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteString(ToString());

        public override bool Equals(object obj) => obj is Uri other && other.ToString() == ToString();

        public override int GetHashCode() => ToString().GetHashCode();

        private sealed class StringUri : Uri
        {
            private readonly string _text;

            public StringUri(string text)
            {
                _text = text;
                int colon = text.IndexOf(':');
                int slash = text.IndexOf('/');
                Scheme = colon > 0 && (slash < 0 || colon < slash) ? text.Substring(0, colon) : null;
                var rest = Scheme == null ? text : text.Substring(colon + 1);
                int hash = rest.IndexOf('#');
                Fragment = hash < 0 ? null : System.Uri.UnescapeDataString(rest.Substring(hash + 1));
                SchemeSpecificPart = System.Uri.UnescapeDataString(hash < 0 ? rest : rest.Substring(0, hash));
                var hierarchical = hash < 0 ? rest : rest.Substring(0, hash);
                if (Scheme != null && !hierarchical.StartsWith("/", StringComparison.Ordinal))
                {
                    return;
                }
                int question = hierarchical.IndexOf('?');
                Query = question < 0 ? null : System.Uri.UnescapeDataString(hierarchical.Substring(question + 1));
                var beforeQuery = question < 0 ? hierarchical : hierarchical.Substring(0, question);
                if (beforeQuery.StartsWith("//", StringComparison.Ordinal))
                {
                    int end = beforeQuery.IndexOf('/', 2);
                    Authority = end < 0 ? beforeQuery.Substring(2) : beforeQuery.Substring(2, end - 2);
                    beforeQuery = end < 0 ? string.Empty : beforeQuery.Substring(end);
                    var hostPart = Authority.Substring(Authority.LastIndexOf('@') + 1);
                    int port = hostPart.LastIndexOf(':');
                    Host = port < 0 ? hostPart : hostPart.Substring(0, port);
                }
                Path = System.Uri.UnescapeDataString(beforeQuery);
            }

            public override string Scheme { get; }

            public override string Authority { get; }

            public override string Host { get; }

            public override string Path { get; }

            public override string Query { get; }

            public override string Fragment { get; }

            public override string SchemeSpecificPart { get; }

            public override string ToString() => _text;
        }
    }
}
