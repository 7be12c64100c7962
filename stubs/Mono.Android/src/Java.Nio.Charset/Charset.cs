// Stand-in for Java.Nio.Charset.Charset (Mono.Android): a named character encoding.
using System;

namespace Java.Nio.Charset
{
    public abstract partial class Charset : Java.Lang.Object
    {
        private protected Charset(System.Text.Encoding encoding)
        {
            Encoding = encoding;
        }

        internal System.Text.Encoding Encoding { get; }

        public static Charset ForName(string charsetName)
        {
            try
            {
                return new NamedCharset(System.Text.Encoding.GetEncoding(charsetName));
            }
            catch (ArgumentException)
            {
                throw new Java.Lang.Exception("Unsupported charset: " + charsetName);
            }
        }

        private sealed class NamedCharset : Charset
        {
            public NamedCharset(System.Text.Encoding encoding) : base(encoding)
            {
            }
        }
    }
}
