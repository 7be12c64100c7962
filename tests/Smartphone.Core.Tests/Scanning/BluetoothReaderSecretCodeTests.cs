using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Smartphone.Core.Device.Scanning.Bluetooth.SecretCode;
using Xunit;

namespace Smartphone.Core.Tests.Scanning
{
    public class BluetoothReaderSecretCodeTests
    {
        [Fact]
        public async Task EachLineTheScannerSendsIsABarcodeOnceTheReaderIsEnabled()
        {
            var stream = new SerialStream();
            var reader = new BluetoothReaderSecretCode(new SerialPortProvider(stream));
            var barcodes = new List<string>();
            var done = new TaskCompletionSource<bool>();
            reader.BarcodeRead += (s, e) =>
            {
                barcodes.Add(e.Barcode);
                if (e.Barcode == "Ü7")
                {
                    done.TrySetResult(true);
                }
            };
            reader.Open();

            // read while disabled: dropped; the lines are cut where Bluetooth packets may cut them
            await stream.Reading.WaitAsync(TimeSpan.FromSeconds(10));
            stream.Receive("DROPPED\r\nA-");
            await stream.Reading.WaitAsync(TimeSpan.FromSeconds(10));
            reader.ScannerEnabled = true;
            stream.Receive("12\r\n\r\n3456\nÜ7\r");
            await done.Task.WaitAsync(TimeSpan.FromSeconds(10));
            reader.Close();

            Assert.Equal(new[] { "A-12", "3456", "Ü7" }, barcodes);
        }

        private class SerialStream : Stream
        {
            private readonly Channel<byte[]> _incoming = Channel.CreateUnbounded<byte[]>();

            /// <summary>Released each time the reader asks for more bytes, that is once it has handled those before.</summary>
            public SemaphoreSlim Reading { get; } = new SemaphoreSlim(0);

            public void Receive(string text) => _incoming.Writer.TryWrite(Encoding.UTF8.GetBytes(text));

            public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
            {
                Reading.Release();
                var bytes = await _incoming.Reader.ReadAsync(cancellationToken);
                Array.Copy(bytes, 0, buffer, offset, bytes.Length);
                return bytes.Length;
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => false;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override void Flush() { }
            public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        }
    }
}
