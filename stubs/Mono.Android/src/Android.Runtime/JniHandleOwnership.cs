// Stand-in for Android.Runtime.JniHandleOwnership (Mono.Android): how a JNI handle passed to a peer's constructor is owned.
namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
    }

    public partial interface IJavaObject : System.IDisposable
    {
        System.IntPtr Handle { get; }
    }
}
