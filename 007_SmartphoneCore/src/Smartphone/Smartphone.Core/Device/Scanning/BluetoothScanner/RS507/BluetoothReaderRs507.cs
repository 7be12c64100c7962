/*
 * Drives a Bluetooth barcode scanner over a serial stream obtained from an IBluetoothProvider.
 * Open starts two tasks that share one cancellation token. The reader parses incoming bytes into
 * Rs507Command frames, answers each with an ACK or NACK, and dispatches the valid ones. The sender
 * writes commands from a MessageQueue and repeats each one until the device acknowledges it or the
 * retries run out. Complete barcodes are built from partial frames and raised through BarcodeRead,
 * and a failure on either task closes and reopens the connection while keeping the enabled state.
 */
using System;
using Smartphone.Core.Device.Scanning;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Smartphone.Core.Device.Scanning.Bluetooth;
using Smartphone.Core.Device.Scanning.Bluetooth.RS507;
using Smartphone.Core.Framework.Tracing;

namespace Smartphone.Core.Device.BluetoothScanner.RS507
{
    public class BluetoothReaderRs507 : IScanner
    {        
        // ReSharper disable PrivateFieldCanBeConvertedToLocalVariable
        // These commands will be reused through the life of the invocation
        private readonly Rs507Command _cmdSessionStart = new Rs507Command(Rs507Opcode.SessionStart);
        private readonly Rs507Command _cmdSessionEnd = new Rs507Command(Rs507Opcode.SessionEnd);
        private readonly Rs507Command _cmdScanEnable = new Rs507Command(Rs507Opcode.EnableScan);
        private readonly Rs507Command _cmdScanDisable = new Rs507Command(Rs507Opcode.DisableScan);
        private readonly Rs507Command _cmdAck = new Rs507Command(Rs507Opcode.Ack);
        private readonly Rs507Command _cmdNack = new Rs507Command(Rs507Opcode.Nack);
        /// <summary>
        /// Set by OpenConnection and written to by both tasks; every write goes through _writeLock.
        /// </summary>
        private Stream _serialStream;
        // ReSharper restore PrivateFieldCanBeConvertedToLocalVariable

        private bool _isReestablishingConnection;

        private readonly IBluetoothProvider _manager;

        private readonly object _enabledStateLock = new object();
        private bool _scannerEnabled;

        public event EventHandler<BarcodeReadEventArgs> BarcodeRead;

        private readonly PartialMessageBuffer _partialMessageList;
        /// <summary>
        /// Holds commands waiting to go to the device. An ACK received from the device pops the
        /// command in flight so the sender can move on.
        /// </summary>
        private readonly MessageQueue<Rs507Command> _sendQueue;

        private CancellationTokenSource _cancellationTokenSource;
        private Task[] _tasks;
        /// <summary>
        /// Keeps ACK/NACK frames from the reader and commands from the sender from interleaving on
        /// the stream.
        /// </summary>
        private readonly object _writeLock = new object();

        /// <summary>
        /// Setting the property only queues an enable or disable command. The getter returns the
        /// last value set, not what the device has confirmed.
        /// </summary>
        public bool ScannerEnabled { 
            get => _scannerEnabled; 
            set 
            { 
                lock (_enabledStateLock)
                {
                    _scannerEnabled = value;
                    Enable(value);
                }
            }
        }

        public bool SoftTriggerSupported => false;
        public bool IsInBuiltScanner => true;

        /// <summary>
        /// Always throws; SoftTriggerSupported returns false.
        /// </summary>
        public void SoftTrigger()
        {
            throw new System.NotImplementedException();
        }

        public BluetoothReaderRs507(IBluetoothProvider btManager)
        {
            _manager = btManager;
            _sendQueue = new MessageQueue<Rs507Command>();
            _partialMessageList = new PartialMessageBuffer();
        }

        /// <summary>
        /// OpenConnection throws when the provider returns no stream, and in that case no tasks are
        /// started.
        /// </summary>
        public void Open()
        {
            // open the connection from the bluetooth manager
            OpenConnection();
            
            // kick off sending and receiving threads
            _cancellationTokenSource = new CancellationTokenSource();
            // Both tasks receive the same token, so Close stops them together.
            var readTask = new Task(() => ThreadedRead(_cancellationTokenSource.Token), TaskCreationOptions.LongRunning);
            readTask.Start();
            var sendTask = new Task(() => Send(_cancellationTokenSource.Token), TaskCreationOptions.LongRunning);
            sendTask.Start();
            _tasks = new[] { readTask, sendTask };
        }

        /// <summary>
        /// Cancels both tasks, waits at most one second for them, then closes the provider's
        /// scanner connection. Called before Open, it only closes the provider connection.
        /// </summary>
        public void Close()
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
                Task.WaitAll(_tasks, TimeSpan.FromSeconds(1));
            }
            _manager.CloseConnection(DeviceType.Scanner);
        }

        public void InitializeScannerOnConfigChange() { }

        private void OpenConnection()
        {
            _serialStream = _manager.GetStream(DeviceType.Scanner);
            if (_serialStream == null)
            {
                throw new Exception("stream is null");
            }
        }

        /// <summary>
        /// Reads chunks of up to 4096 bytes and parses each command they contain, in order. A read
        /// of zero bytes means the stream has ended, so the connection is rebuilt, which starts a
        /// new reader, and this loop exits.
        /// </summary>
        private async void ThreadedRead(CancellationToken token)
        {
            while (true)
            {
                try
                {
                    var receivedBytes = new byte[4096];
                    var bytesRead = await _serialStream.ReadAsync(receivedBytes, 0, receivedBytes.Length, token);
                    if (bytesRead <= 0) { ReestablishConnection(); break; }

                    var index = 0;
                    // Rs507Command.Parse reports through index where it stopped, and the loop
                    // repeats until the whole chunk has been consumed.
                    while (index < bytesRead)
                    {
                        // parse the bytes read into a command
                        ParsedCommand<Rs507Command> pc = Rs507Command.Parse(receivedBytes, index, bytesRead, out index);
                        Tracing.Write(TraceLevel.Info, SourceOperation.Bluetooth, null, null, "Recieved message with op code: {0}",
                            (new object[1] { (pc.Command == null) ? "None" : ((Rs507Opcode)pc.Command.Opcode).ToString() }));

                        // if we should send an acknowledgement, send it, NACK if there's an issue with the checksum
                        if (pc.ShouldSendAcknowlegement)
                        {
                            // The reply goes straight to the stream, not through _sendQueue, so it
                            // is never held back behind an unacknowledged command.
                            Rs507Command ackCmd = pc.ParseResult ==
                                                       Rs507CommandValidityState.Valid
                                                       ? _cmdAck
                                                       : _cmdNack;
                            Tracing.Write(TraceLevel.Info, SourceOperation.Bluetooth, null, null, "Sending ack: {0}",
                                (new object[] { (Rs507Opcode)ackCmd.Opcode }));
                            var buf = ackCmd.GetSendCommandBytes();
                            lock (_writeLock)
                                _serialStream.Write(buf, 0, buf.Length);
                        }

                        // send the command to the command processor if it's valid
                        if (pc.ParseResult == Rs507CommandValidityState.Valid && pc.Command != null)
                        {
                            // Frames that failed validation get a reply above but are never
                            // dispatched.
                            HandleCommand(pc.Command);
                        }
                    }
                }
                catch (TaskCanceledException)
                {
                    break;
                }
                catch (Exception)
                {
                    ReestablishConnection();
                }
            }
        }

        /// <summary>
        /// Acts only on barcode data, scanner-ready and ACK opcodes; any other opcode is ignored.
        /// </summary>
        public void HandleCommand(Rs507Command command)
        {
            // handle a command
            switch (command.Opcode)
            {
                case (byte)Rs507Opcode.BarcodeData:

                    //if partial add to partial message list
                    if (command.IsPartial)
                    {
                        // Partial frames raise no event and wait in the buffer for the frame that
                        // completes them.
                        _partialMessageList.Add(command);
                    }
                    else
                    {
                        // end current session (in case we're still in one) then enable scan -- we don't need the result, just fire and forget
                        _sendQueue.Post(_cmdSessionEnd);
                        // Both commands are queued before the event is raised, so scanning is
                        // enabled again even if a subscriber throws.
                        _sendQueue.Post(_cmdScanEnable);

                        // gather the messages needed to create the entire message -- if there's a partial message completion message
                        var commands = new List<Rs507Command>();
                        // A final frame that does not complete the buffered partials is delivered
                        // on its own, and those partials stay in the buffer.
                        if (_partialMessageList.CompletesMessage(command))
                        {
                            // add all the partial messages
                            commands.AddRange(_partialMessageList.GetMessages());
                            _partialMessageList.Clear();
                        }
                        // add the last message
                        commands.Add(command);

                        // build the entire message and return it
                        var message = commands.Select(m => Encoding.UTF8.GetString(m.Data, 1, m.Data.Length - 1));
                        // Skips the first data byte of each frame, decodes the rest as UTF-8 and
                        // joins the pieces in order. For example, frames with data [x,'A','B'] and
                        // [y,'C'] give 'ABC'.
                        BarcodeRead?.Invoke(this, new BarcodeReadEventArgs(string.Concat(message)));
                    }


                    break;
                // A first data byte of 32 queues a session start and 33 queues a session end; any
                // other value is ignored.
                case (byte)Rs507Opcode.ScannerReady:
                    // the first data byte tells whether to start or to end the session
                    switch (command.Data[0])
                    {
                        case 32:
                            _sendQueue.Post(_cmdSessionStart);
                            break;
                        case 33:
                            _sendQueue.Post(_cmdSessionEnd);
                            break;
                    }
                    break;
                case (byte)Rs507Opcode.Ack:
                    // An ACK clears the command in flight, so the sender can take the next one.
                    // Pop can return null, which the type pattern filters out.
                    if (_sendQueue.Count > 0 && _sendQueue.Pop() is Rs507Command outstandingCommand)
                    {
                        Tracing.Write(TraceLevel.Info, SourceOperation.Bluetooth, null, null, "Removed message from queue: {0}",
                            (new object[] { (Rs507Opcode)outstandingCommand.Opcode }));
                    }

                    break;
            }
            
        }

        private void Enable(bool enable)
        {
            // pass it on to the command processor queue for sanity
            _sendQueue.Post(enable ? _cmdScanEnable : _cmdScanDisable);
        }

        /// <summary>
        /// Peek blocks until a command is due, either the next queued one or a repeat of the
        /// unacknowledged one, so at most one command is outstanding at a time.
        /// </summary>
        private void Send(CancellationToken token)
        {
            Rs507Command command = null;
            while (true)
            {
                try
                {
                    command = _sendQueue.Peek(token);

                    Tracing.Write(TraceLevel.Info, SourceOperation.Bluetooth, null, null, "Sending message: {0}, Resend: {1}",
                        (new object[] { (Rs507Opcode)command.Opcode, _sendQueue.IsCurrentMessageResend }));
                    // The 50 ms pause comes before every write, repeats included, and the same
                    // token can cancel it.
                    Task.Delay(50, token).Wait(token); //give it time to recieve any reply to previous command
                    // Tells the encoder whether this write repeats the previous command.
                    var buf = command.GetSendCommandBytes(_sendQueue.IsCurrentMessageResend);
                    lock (_writeLock)
                        _serialStream.Write(buf, 0, buf.Length);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (Exception)
                {
                    ReestablishConnection();
                }
            }
        }

        /// <summary>
        /// The flag makes a failure reported while a reconnect is under way return without starting
        /// another one.
        /// </summary>
        private void ReestablishConnection()
        {
            // if it is not already re-establishing the connection
            if (!_isReestablishingConnection)
            {
                _isReestablishingConnection = true;

                try
                {
                    // The enabled state is read before Close and applied again after Open, which
                    // queues a new enable or disable command for the reopened link.
                    var enable = ScannerEnabled;
                    // close the connection and open it back up
                    Close();
                    Open();
                    ScannerEnabled = enable;
                }
                catch (Exception )
                {
                    // If reopening fails, the connection is left closed and the flag is cleared
                    // below, so a later failure can try again.
                    Close();
                }
                _isReestablishingConnection = false;
            }
        }
    }
}
