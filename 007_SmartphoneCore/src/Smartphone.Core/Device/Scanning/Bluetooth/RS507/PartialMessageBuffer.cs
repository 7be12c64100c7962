using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Device.Scanning.Bluetooth.RS507
{
    /// <summary>
    /// Holds the packets of a message that the scanner sent in several parts, until the last part arrives.
    /// </summary>
    public class PartialMessageBuffer
    {
        private readonly List<Rs507Command> _messages = new List<Rs507Command>();

        public void Add(Rs507Command command)
        {
            _messages.Add(command);
        }

        // A command completes the buffered message when it is the last packet (not partial) of the same kind
        public bool CompletesMessage(Rs507Command command)
        {
            return command != null && !command.IsPartial && _messages.Count > 0 && _messages[0].Opcode == command.Opcode;
        }

        public IEnumerable<Rs507Command> GetMessages()
        {
            return _messages.ToList();
        }

        public void Clear()
        {
            _messages.Clear();
        }
    }
}
