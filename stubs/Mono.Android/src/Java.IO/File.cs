// Stand-in for Java.IO.File (Mono.Android): a path on the host runner's file system.
using System;
using Android.Runtime;

namespace Java.IO
{
    public partial class File : Java.Lang.Object
    {
        public File(string pathname)
        {
            Path = pathname;
        }

        public File(File parent, string child) : this(System.IO.Path.Combine(parent.Path, child))
        {
        }

        public File(string parent, string child) : this(System.IO.Path.Combine(parent, child))
        {
        }

        protected File(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string Path { get; }
    }
}
