using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Smartphone.Core.Device.Scanning.Bluetooth
{
    /// <summary>
    /// One two-way stream over a connection that hands out its two directions apart (a Bluetooth socket's input and output):
    /// reads come from the input, writes go to the output. The connection stays open when the stream is disposed:
    /// its owner (the <see cref="IBluetoothProvider"/>) closes it.
    /// </summary>
    public class CombindedStream : Stream
    {
        private readonly Stream _input;
        private readonly Stream _output;

        public CombindedStream(Stream input, Stream output)
        {
            _input = input ?? throw new ArgumentNullException(nameof(input));
            _output = output ?? throw new ArgumentNullException(nameof(output));
        }

        public override bool CanRead => _input.CanRead;

        public override bool CanWrite => _output.CanWrite;

        public override bool CanSeek => false;

        public override long Length => throw new NotSupportedException();

        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return _input.Read(buffer, offset, count);
        }

        public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            return _input.ReadAsync(buffer, offset, count, cancellationToken);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _output.Write(buffer, offset, count);
        }

        public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            return _output.WriteAsync(buffer, offset, count, cancellationToken);
        }

        public override void Flush()
        {
            _output.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
    }
}
