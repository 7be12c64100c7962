/*
 * Outcomes of running a handler: none, continue, halt, branch, process completion or cancellation,
 * and two kinds of exit.
 */
namespace Smartphone.Core.Business.Configuration.Handlers
{
    public enum HandlerResults
    {
        None,
        Continue,
        Halt,
        Branch,
        ProcessComplete,
        ProcessCanceled,
        ExitApplication,
        ExitReturn
    }
}
