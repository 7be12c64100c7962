/*
 * Two navigation modes for a process: Remember or Forget.
 */
namespace Smartphone.Core.Business.Configuration
{
    public enum ProcessNavigationMode
    {
        Remember,
        Forget
    }
}
