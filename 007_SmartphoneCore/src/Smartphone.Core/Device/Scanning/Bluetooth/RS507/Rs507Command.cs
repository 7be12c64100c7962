using System;

namespace Smartphone.Core.Device.Scanning.Bluetooth.RS507
{
    /// <summary>
    /// A message of the RS507's serial protocol. On the wire a message is:
    /// length (1 byte: the bytes of the message before the checksum), opcode (1), message source (1: 0 from
    /// the scanner, 4 from the host), status (1: bit 0 retransmission, bit 1 more packets of this message
    /// follow), data (length - 4 bytes), checksum (2 bytes, high byte first: the two's complement of the sum
    /// of the bytes before it).
    /// </summary>
    public class Rs507Command
    {
        private const int HeaderLength = 4;
        private const int ChecksumLength = 2;
        private const byte HostSource = 4;
        private const byte RetransmitFlag = 0x01;
        private const byte ContinuationFlag = 0x02;

        // The cause a NAK gives: the message was damaged, send it again
        private const byte NakResend = 1;

        public Rs507Command(Rs507Opcode opcode)
            : this((byte)opcode, opcode == Rs507Opcode.Nack ? new[] { NakResend } : new byte[0], false)
        {
        }

        private Rs507Command(byte opcode, byte[] data, bool isPartial)
        {
            Opcode = opcode;
            Data = data;
            IsPartial = isPartial;
        }

        public byte Opcode { get; private set; }

        public byte[] Data { get; private set; }

        // Whether more packets of the same message follow this one
        public bool IsPartial { get; private set; }

        /// <summary>
        /// Gets the bytes to send for this command, from the host.
        /// </summary>
        /// <param name="isResend">Whether the command was sent before and is sent again.</param>
        public byte[] GetSendCommandBytes(bool isResend = false)
        {
            var length = HeaderLength + Data.Length;
            var buf = new byte[length + ChecksumLength];
            buf[0] = (byte)length;
            buf[1] = Opcode;
            buf[2] = HostSource;
            buf[3] = isResend ? RetransmitFlag : (byte)0;
            Array.Copy(Data, 0, buf, HeaderLength, Data.Length);

            var checksum = Checksum(buf, 0, length);
            buf[length] = (byte)(checksum >> 8);
            buf[length + 1] = (byte)checksum;
            return buf;
        }

        /// <summary>
        /// Parses the command that starts at offset.
        /// </summary>
        /// <param name="buf">The bytes received.</param>
        /// <param name="offset">Where the command starts.</param>
        /// <param name="length">How many bytes of buf were received.</param>
        /// <param name="nextIndex">Where the next command starts.</param>
        public static ParsedCommand<Rs507Command> Parse(byte[] buf, int offset, int length, out int nextIndex)
        {
            if (offset >= length)
            {
                nextIndex = length;
                return new ParsedCommand<Rs507Command>(null, Rs507CommandValidityState.IncompleteMessage, false);
            }

            var messageLength = buf[offset];
            if (messageLength < HeaderLength)
            {
                // not the start of a message: skip the byte
                nextIndex = offset + 1;
                return new ParsedCommand<Rs507Command>(null, Rs507CommandValidityState.Invalid, false);
            }

            if (offset + messageLength + ChecksumLength > length)
            {
                // the rest was not received; the scanner sends the message again when no ACK comes
                nextIndex = length;
                return new ParsedCommand<Rs507Command>(null, Rs507CommandValidityState.IncompleteMessage, false);
            }

            nextIndex = offset + messageLength + ChecksumLength;
            var checksum = (buf[offset + messageLength] << 8) | buf[offset + messageLength + 1];
            if (checksum != Checksum(buf, offset, messageLength))
            {
                return new ParsedCommand<Rs507Command>(null, Rs507CommandValidityState.InvalidChecksum, true);
            }

            var opcode = buf[offset + 1];
            var status = buf[offset + 3];
            var data = new byte[messageLength - HeaderLength];
            Array.Copy(buf, offset + HeaderLength, data, 0, data.Length);

            var command = new Rs507Command(opcode, data, (status & ContinuationFlag) != 0);

            // ACKs and NAKs are not acknowledged themselves
            var acknowledge = opcode != (byte)Rs507Opcode.Ack && opcode != (byte)Rs507Opcode.Nack;
            return new ParsedCommand<Rs507Command>(command, Rs507CommandValidityState.Valid, acknowledge);
        }

        private static int Checksum(byte[] buf, int offset, int count)
        {
            var sum = 0;
            for (var i = offset; i < offset + count; i++)
            {
                sum += buf[i];
            }

            return -sum & 0xFFFF;
        }
    }
}
