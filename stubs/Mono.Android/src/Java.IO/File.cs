// Stand-in for Java.IO.File (Mono.Android): a path on the host runner's file system.
using System;
using System.IO;
using System.Linq;
using Android.Runtime;

namespace Java.IO
{
    public partial class File : Java.Lang.Object
    {
        public static readonly string Separator = "/";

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

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public File AbsoluteFile => new File(AbsolutePath);

        /// <summary>The absolute path with "." and ".." resolved.</summary>
        public string CanonicalPath => System.IO.Path.GetFullPath(Path).TrimEnd('/') is var full && full.Length > 0 ? full : "/";

        public string Parent => System.IO.Path.GetDirectoryName(Path.TrimEnd('/'));

        public File ParentFile => Parent == null ? null : new File(Parent);

        public bool IsDirectory => Directory.Exists(Path);

        public bool IsFile => System.IO.File.Exists(Path);

        public bool Exists() => IsFile || IsDirectory;

        public long Length() => IsFile ? new FileInfo(Path).Length : 0;

        public File[] ListFiles() => IsDirectory ? Directory.GetFileSystemEntries(Path).OrderBy(entry => entry, StringComparer.Ordinal).Select(entry => new File(entry)).ToArray() : null;

        public bool Mkdirs()
        {
            if (Exists())
            {
                return false;
            }
            Directory.CreateDirectory(Path);
            return true;
        }

        public bool CreateNewFile()
        {
            if (Exists())
            {
                return false;
            }
            using (System.IO.File.Create(Path))
            {
            }
            return true;
        }

        /// <summary>Makes a new empty file named prefix + random digits + suffix (".tmp" if null) in <paramref name="directory"/> (the temp folder if null).</summary>
        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            var folder = directory?.Path ?? System.IO.Path.GetTempPath();
            Directory.CreateDirectory(folder);
            var random = new Random();
            while (true)
            {
                var file = new File(folder, prefix + random.Next().ToString() + (suffix ?? ".tmp"));
                if (file.CreateNewFile())
                {
                    return file;
                }
            }
        }

        public override bool Equals(object obj) => obj is File other && other.Path == Path;

        public override int GetHashCode() => Path.GetHashCode();

        public override string ToString() => Path;
    }
}
