using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Smartphone.Core.Device.BluetoothScanner.RS507;
using Xunit;

namespace Smartphone.Core.Tests.Scanning
{
    public class BluetoothReaderRs507Tests
    {
        // The host's ACK and its NAK (cause 1: resend), as the RS507 serial protocol frames them
        private static readonly byte[] Ack = { 0x04, 0xD0, 0x04, 0x00, 0xFF, 0x28 };
        private static readonly byte[] Nak = { 0x05, 0xD1, 0x04, 0x00, 0x01, 0xFF, 0x25 };

        [Fact]
        public async Task BarcodeSentInTwoPacketsIsAcknowledgedAndReassembled()
        {
            var stream = new SerialStream();
            var reader = new BluetoothReaderRs507(new SerialPortProvider(stream));
            var read = new TaskCompletionSource<(string Barcode, byte[] Written)>();
            reader.BarcodeRead += (s, e) => read.TrySetResult((e.Barcode, stream.Written));
            reader.Open();

            var damaged = DecodeDataFrame("XYZ", false);
            damaged[damaged.Length - 1] ^= 0xFF;
            stream.Receive(damaged.Concat(DecodeDataFrame("ABC", true)).ToArray());
            stream.Receive(DecodeDataFrame("123", false));

            var result = await read.Task.WaitAsync(TimeSpan.FromSeconds(10));

            Assert.Equal("ABC123", result.Barcode);
            Assert.Equal(Nak.Concat(Ack).Concat(Ack), result.Written.Take(Nak.Length + 2 * Ack.Length));
        }

        // A decode data frame from the scanner: barcode type 0x03 (Code 128) then the barcode; status bit 1 marks a packet that more packets follow
        private static byte[] DecodeDataFrame(string barcode, bool morePackets)
        {
            var frame = new List<byte> { 0, 0xF3, 0x00, (byte)(morePackets ? 0x02 : 0x00), 0x03 };
            frame.AddRange(Encoding.ASCII.GetBytes(barcode));
            frame[0] = (byte)frame.Count;
            var checksum = -frame.Sum(b => b) & 0xFFFF;
            frame.Add((byte)(checksum >> 8));
            frame.Add((byte)checksum);
            return frame.ToArray();
        }

        private class SerialStream : Stream
        {
            private readonly Channel<byte[]> _incoming = Channel.CreateUnbounded<byte[]>();
            private readonly MemoryStream _written = new MemoryStream();

            public byte[] Written
            {
                get { lock (_written) { return _written.ToArray(); } }
            }

            public void Receive(byte[] bytes) => _incoming.Writer.TryWrite(bytes);

            public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
            {
                byte[] bytes;
                try
                {
                    bytes = await _incoming.Reader.ReadAsync(cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    throw new TaskCanceledException();
                }

                Array.Copy(bytes, 0, buffer, offset, bytes.Length);
                return bytes.Length;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                lock (_written)
                {
                    _written.Write(buffer, offset, count);
                }
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override void Flush() { }
            public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
        }
    }
}
