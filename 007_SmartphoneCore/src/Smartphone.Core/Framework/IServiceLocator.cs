/*
 * Looks up an instance by its reference type T.
 */
namespace Smartphone.Core.Framework
{
    public interface IServiceLocator
    {
        T FindInstance<T>() where T : class;
    }
}
