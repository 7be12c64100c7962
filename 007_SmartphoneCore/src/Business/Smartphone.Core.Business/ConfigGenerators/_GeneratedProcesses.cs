/*
 * Holds the process id that the app selector configuration uses.
 */
using Smartphone.Core.Business.Configuration;

namespace Smartphone.Core.Business.ConfigGenerators
{
    public class GeneratedProcesses
    {
        public const string AppSelectorProcessId = "Default_App_Selector_Process";
    }
}
