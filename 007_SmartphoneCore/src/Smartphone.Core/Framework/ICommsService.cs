/*
 * Comms lifecycle contract. Start and Stop act per environment name, and Pause and Retry accept an
 * optional brokenRetry value.
 */
namespace Smartphone.Core.Framework
{
    public interface ICommsService
    {
        void Pause(bool wantReconnection = false, int? brokenRetry = null);
        void Resume();
        void Start(string environmentName);
        void Stop(string environmentName);
        void Retry(int? brokenRetry = default(int?));
    }
}
