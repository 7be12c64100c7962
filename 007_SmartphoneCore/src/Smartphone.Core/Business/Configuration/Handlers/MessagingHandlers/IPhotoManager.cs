/*
 * A service with a single Notify call that takes no arguments and returns nothing.
 */
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    public interface IPhotoManager : IService
    {
        void Notify();
    }
}
