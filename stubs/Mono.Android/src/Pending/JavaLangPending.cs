// Stand-in for Java.Lang members (Mono.Android) that the platform classes need before the Java runtime part is merged: reconcile with src/Java.Lang.
namespace Java.Lang
{
    public partial interface ICharSequence
    {
        char CharAt(int index);

        int Length();

        ICharSequence SubSequenceFormatted(int start, int end);

        string ToString();
    }

    public partial class Integer : Java.Lang.Object
    {
        private readonly int _value;

        public Integer(int value)
        {
            _value = value;
        }

        public int IntValue() => _value;

        public override string ToString() => _value.ToString();
    }

    public partial class Boolean : Java.Lang.Object
    {
        private readonly bool _value;

        public Boolean(bool value)
        {
            _value = value;
        }

        public bool BooleanValue() => _value;

        public override string ToString() => _value ? "true" : "false";
    }
}

namespace Java.IO
{
    /// <summary>An open file, known here by its path (ParcelFileDescriptor hands it to the file streams).</summary>
    public sealed partial class FileDescriptor : Java.Lang.Object
    {
        public FileDescriptor(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
