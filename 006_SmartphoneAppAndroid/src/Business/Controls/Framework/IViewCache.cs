/*
 * Contract for an object cache keyed by arbitrary objects that can be disabled.
 */
namespace Smartphone.App.Android.Business.Controls.Framework
{
    public interface IViewCache
    {
        bool Enabled { get; }

        object Get(object key);

        void Add(object key, object value);
    }
}
