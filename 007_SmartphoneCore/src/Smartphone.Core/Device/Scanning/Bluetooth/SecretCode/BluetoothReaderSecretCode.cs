using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Smartphone.Core.Framework.Tracing;

namespace Smartphone.Core.Device.Scanning.Bluetooth.SecretCode
{
    /// <summary>
    /// A Secret Code Bluetooth scanner in serial port mode: the scanner sends each barcode it reads as a line of text
    /// (ended by a carriage return, a line feed or both). It takes no commands, so a disabled reader drops what it receives.
    /// </summary>
    public class BluetoothReaderSecretCode : IScanner
    {
        private readonly IBluetoothProvider _manager;
        private readonly List<byte> _line = new List<byte>();
        private Stream _serialStream;
        private CancellationTokenSource _cancellationTokenSource;
        private Task _readTask;

        public event EventHandler<BarcodeReadEventArgs> BarcodeRead;

        public BluetoothReaderSecretCode(IBluetoothProvider btManager)
        {
            _manager = btManager;
        }

        public bool ScannerEnabled { get; set; }

        public bool SoftTriggerSupported => false;

        public bool IsInBuiltScanner => true;

        public void SoftTrigger()
        {
            throw new NotSupportedException("The Secret Code scanner is triggered on the device only.");
        }

        public void Open()
        {
            _serialStream = _manager.GetStream(DeviceType.Scanner);
            if (_serialStream == null)
            {
                throw new Exception("stream is null");
            }

            _line.Clear();
            _cancellationTokenSource = new CancellationTokenSource();
            var token = _cancellationTokenSource.Token;
            _readTask = Task.Factory.StartNew(() => ThreadedRead(token), TaskCreationOptions.LongRunning).Unwrap();
        }

        public void Close()
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
                _readTask?.Wait(TimeSpan.FromSeconds(1));
                _cancellationTokenSource = null;
            }

            _manager.CloseConnection(DeviceType.Scanner);
        }

        public void InitializeScannerOnConfigChange() { }

        private async Task ThreadedRead(CancellationToken token)
        {
            var receivedBytes = new byte[4096];
            while (!token.IsCancellationRequested)
            {
                int bytesRead;
                try
                {
                    bytesRead = await _serialStream.ReadAsync(receivedBytes, 0, receivedBytes.Length, token);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    Tracing.Write(TraceLevel.Error, SourceOperation.Bluetooth, null, null, "Secret Code scanner connection lost: {0}", ex.Message);
                    break;
                }

                if (bytesRead <= 0)
                {
                    // the scanner closed the connection
                    break;
                }

                for (var i = 0; i < bytesRead; i++)
                {
                    Receive(receivedBytes[i]);
                }
            }
        }

        private void Receive(byte b)
        {
            if (b != '\r' && b != '\n')
            {
                _line.Add(b);
                return;
            }

            if (_line.Count == 0)
            {
                // the second half of a CR LF, or an empty line
                return;
            }

            var barcode = Encoding.UTF8.GetString(_line.ToArray());
            _line.Clear();

            Tracing.Write(TraceLevel.Info, SourceOperation.Bluetooth, null, null, "Secret Code scanner read: {0}", barcode);
            if (ScannerEnabled)
            {
                BarcodeRead?.Invoke(this, new BarcodeReadEventArgs(barcode));
            }
        }
    }
}
