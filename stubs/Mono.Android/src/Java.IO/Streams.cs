// Stand-in for Java.IO streams, readers and exceptions (Mono.Android): byte streams and line readers over the host runner's files.
using System;
using Android.Runtime;

namespace Java.IO
{
    public partial class IOException : Java.Lang.Exception
    {
        public IOException(string detailMessage) : base(detailMessage)
        {
        }
    }

    public partial class FileNotFoundException : IOException
    {
        public FileNotFoundException(string detailMessage) : base(detailMessage)
        {
        }
    }

    /// <summary>An open file of the host, as handed out by ParcelFileDescriptor.</summary>
    public sealed partial class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(System.IO.Stream stream)
        {
            Stream = stream;
        }

        internal System.IO.Stream Stream { get; }
    }

    public abstract partial class InputStream : Java.Lang.Object
    {
        protected InputStream()
        {
        }

        protected InputStream(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The next byte, or -1 at the end.</summary>
        public abstract int Read();

        public virtual int Read(byte[] b) => Read(b, 0, b.Length);

        public virtual int Read(byte[] b, int off, int len)
        {
            var n = 0;
            while (n < len)
            {
                var c = Read();
                if (c < 0)
                {
                    break;
                }

                b[off + n++] = (byte)c;
            }

            return n == 0 && len > 0 ? -1 : n;
        }

        public virtual void Close()
        {
        }
    }

    public abstract partial class OutputStream : Java.Lang.Object
    {
        protected OutputStream()
        {
        }

        protected OutputStream(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract void Write(int b);

        public virtual void Write(byte[] b) => Write(b, 0, b.Length);

        public virtual void Write(byte[] b, int off, int len)
        {
            for (var i = 0; i < len; i++)
            {
                Write(b[off + i]);
            }
        }

        public virtual void Close()
        {
        }
    }

    public partial class FileInputStream : InputStream
    {
        private readonly System.IO.Stream _stream;

        public FileInputStream(File file) : this(file.Path)
        {
        }

        public FileInputStream(string name)
        {
            try
            {
                _stream = System.IO.File.OpenRead(name);
            }
            catch (System.IO.IOException e)
            {
                throw new FileNotFoundException(name + ": " + e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new FileNotFoundException(name + ": " + e.Message);
            }
        }

        public FileInputStream(FileDescriptor fdObj)
        {
            _stream = fdObj.Stream ?? throw new IOException("invalid file descriptor");
        }

        public override int Read() => _stream.ReadByte();

        public override int Read(byte[] b, int off, int len)
        {
            if (len == 0)
            {
                return 0;
            }

            var n = _stream.Read(b, off, len);
            return n == 0 ? -1 : n;
        }

        public override void Close() => _stream.Dispose();
    }

    public partial class FileOutputStream : OutputStream
    {
        private readonly System.IO.Stream _stream;

        public FileOutputStream(File file) : this(file.Path)
        {
        }

        public FileOutputStream(string name)
        {
            try
            {
                _stream = new System.IO.FileStream(name, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            }
            catch (System.IO.IOException e)
            {
                throw new FileNotFoundException(name + ": " + e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new FileNotFoundException(name + ": " + e.Message);
            }
        }

        public FileOutputStream(FileDescriptor fdObj)
        {
            _stream = fdObj.Stream ?? throw new IOException("invalid file descriptor");
        }

        public override void Write(int b) => _stream.WriteByte((byte)b);

        public override void Write(byte[] b, int off, int len) => _stream.Write(b, off, len);

        public override void Close() => _stream.Dispose();
    }

    public abstract partial class Reader : Java.Lang.Object
    {
        protected Reader()
        {
        }

        internal abstract System.IO.TextReader Text { get; }

        public virtual void Close() => Text.Dispose();
    }

    public partial class FileReader : Reader
    {
        private readonly System.IO.TextReader _text;

        public FileReader(string fileName)
        {
            try
            {
                _text = new System.IO.StreamReader(fileName);
            }
            catch (System.IO.IOException e)
            {
                throw new FileNotFoundException(fileName + ": " + e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new FileNotFoundException(fileName + ": " + e.Message);
            }
        }

        internal override System.IO.TextReader Text => _text;
    }

    public partial class BufferedReader : Reader
    {
        private readonly Reader _in;

        public BufferedReader(Reader @in)
        {
            _in = @in;
        }

        internal override System.IO.TextReader Text => _in.Text;

        public virtual string ReadLine() => Text.ReadLine();
    }
}
