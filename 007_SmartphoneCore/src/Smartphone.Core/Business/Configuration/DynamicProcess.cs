/*
 * Base definition of a process: its identifier, the page it leads to, its ordered process action
 * handlers, and whether properties reset on cancel.
 */
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Handlers;
namespace Smartphone.Core.Business.Configuration
{
    public class DynamicProcess
    {
        public DynamicProcess()
        {
            Handlers = new List<IProcessActionHandler>();
        }

        public string ProcessId { get; set; }
        public string DestinationPageId { get; set; }
        public List<IProcessActionHandler> Handlers { get; set; }
        public bool ResetPropertiesOnCancel { get; set; }
    }
}
