// Stand-in for Org.Json.JSONObject (Mono.Android): a type that the AppAuth binding names in its signatures.
using System;
using Android.Runtime;

namespace Org.Json
{
    [Register("org/json/JSONObject", DoNotGenerateAcw = true)]
    public partial class JSONObject : Java.Lang.Object
    {
        public JSONObject(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
