// Stand-in for Java.Util.Zip (Mono.Android): writing ZIP archives, over System.IO.Compression.
using System.IO.Compression;

namespace Java.Util.Zip
{
    public partial class ZipEntry : Java.Lang.Object
    {
        public ZipEntry(string name)
        {
            Name = name;
        }

        public virtual string Name { get; }

        /// <summary>The uncompressed size, or -1 when not known.</summary>
        public virtual long Size { get; set; } = -1;
    }

    public partial class ZipOutputStream : Java.IO.OutputStream
    {
        private readonly System.IO.Stream _out;
        private ZipArchive _archive;
        private System.IO.Stream _entry;

        public ZipOutputStream(System.IO.Stream @out)
        {
            _out = @out;
            _archive = new ZipArchive(@out, ZipArchiveMode.Create, true);
        }

        public virtual void PutNextEntry(ZipEntry e)
        {
            CloseEntry();
            _entry = Archive.CreateEntry(e.Name).Open();
        }

        public virtual void CloseEntry()
        {
            _entry?.Dispose();
            _entry = null;
        }

        public override void Write(int b) => Write(new[] { (byte)b }, 0, 1);

        public override void Write(byte[] b, int off, int len) => (_entry ?? throw new ZipException("no current ZIP entry")).Write(b, off, len);

        public override void Close()
        {
            if (_archive == null)
            {
                return;
            }

            CloseEntry();
            _archive.Dispose();
            _archive = null;
            _out.Dispose();
        }

        private ZipArchive Archive => _archive ?? throw new Java.IO.IOException("Stream closed");
    }

    public partial class ZipException : Java.IO.IOException
    {
        public ZipException(string detailMessage) : base(detailMessage)
        {
        }
    }
}
