// Stand-in for java.lang.Throwable and the Java exceptions the app and the bindings catch or throw (Mono.Android).
using System;
using Android.Runtime;
using Java.Interop;
using Java.Interop.StandIn;

namespace Java.Lang
{
    /// <summary>A Java exception is a .NET exception too; its peer carries a handle like any Java object.</summary>
    [Register("java/lang/Throwable", DoNotGenerateAcw = true)]
    public partial class Throwable : System.Exception, IJavaObject, IJavaPeerable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Throwable", typeof(Throwable));

        public Throwable()
        {
            Handle = JavaVM.Register(this);
        }

        public Throwable(string message) : base(message)
        {
            Handle = JavaVM.Register(this);
        }

        public Throwable(string message, Throwable cause) : base(message, cause)
        {
            Handle = JavaVM.Register(this);
        }

        public Throwable(Throwable cause) : this(cause?.Message, cause)
        {
        }

        public Throwable(IntPtr handle, JniHandleOwnership transfer) : base(MessageOf(handle))
        {
            SetHandle(handle, transfer);
        }

        static string MessageOf(IntPtr handle) => (JavaVM.FromHandle(handle) as System.Exception)?.Message;

        public IntPtr Handle { get; private set; }

        public JniObjectReference PeerReference => new JniObjectReference(Handle);

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => IntPtr.Zero;

        protected virtual Type ThresholdType => GetType();

        /// <summary>Writes the exception and its stack trace to the standard error stream, as Java's System.err.</summary>
        public void PrintStackTrace() => Console.Error.WriteLine(ToString());

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            Handle = value;
            JavaVM.Bind(this, value);
        }

        public void Dispose()
        {
            Dispose(true);
            JavaVM.Unbind(this, Handle);
            Handle = IntPtr.Zero;
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    [Register("java/lang/Exception", DoNotGenerateAcw = true)]
    public partial class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }

        public Exception(Throwable cause) : base(cause)
        {
        }

        public Exception(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    [Register("java/lang/RuntimeException", DoNotGenerateAcw = true)]
    public partial class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/NullPointerException", DoNotGenerateAcw = true)]
    public partial class NullPointerException : RuntimeException
    {
        public NullPointerException() : base(null)
        {
        }
    }

    [Register("java/lang/NumberFormatException", DoNotGenerateAcw = true)]
    public partial class NumberFormatException : RuntimeException
    {
        public NumberFormatException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/IllegalArgumentException", DoNotGenerateAcw = true)]
    public partial class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/InterruptedException", DoNotGenerateAcw = true)]
    public partial class InterruptedException : Exception
    {
        public InterruptedException()
        {
        }
    }

    [Register("java/lang/ReflectiveOperationException", DoNotGenerateAcw = true)]
    public partial class ReflectiveOperationException : Exception
    {
        public ReflectiveOperationException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/ClassNotFoundException", DoNotGenerateAcw = true)]
    public partial class ClassNotFoundException : ReflectiveOperationException
    {
        public ClassNotFoundException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/NoSuchFieldException", DoNotGenerateAcw = true)]
    public partial class NoSuchFieldException : ReflectiveOperationException
    {
        public NoSuchFieldException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/NoSuchMethodException", DoNotGenerateAcw = true)]
    public partial class NoSuchMethodException : ReflectiveOperationException
    {
        public NoSuchMethodException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/Error", DoNotGenerateAcw = true)]
    public partial class Error : Throwable
    {
        public Error(string message) : base(message)
        {
        }
    }

    [Register("java/lang/LinkageError", DoNotGenerateAcw = true)]
    public partial class LinkageError : Error
    {
        public LinkageError(string message) : base(message)
        {
        }
    }
}
