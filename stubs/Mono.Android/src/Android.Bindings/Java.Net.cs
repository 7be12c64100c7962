// Stand-in for Java.Net.HttpURLConnection (Mono.Android): a type that the AppAuth binding names in its signatures.
using System;
using Android.Runtime;

namespace Java.Net
{
    [Register("java/net/HttpURLConnection", DoNotGenerateAcw = true)]
    public abstract partial class HttpURLConnection : Java.Lang.Object
    {
        protected HttpURLConnection(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
