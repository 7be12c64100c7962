/*
 * Start/stop contract; IServerApi.RegisterCustomService takes instances of it.
 */
namespace Smartphone.Core.Framework
{
    public interface IService
    {
        void Start();
        void Stop();
    }
}
