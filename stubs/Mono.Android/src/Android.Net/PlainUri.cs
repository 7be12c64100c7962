// Stand-in helper (Mono.Android): the content URIs the libs stand-ins hand out, as plain text; at merge PlainUri.Parse gives way to the fleshed-out Android.Net.Uri.Parse.
namespace Android.Net
{
    internal sealed class PlainUri : Uri
    {
        private readonly string _text;

        private PlainUri(string text)
        {
            _text = text;
        }

        internal static Uri Parse(string text) => new PlainUri(text);

        public override string ToString() => _text;
    }
}
