/*
 * Contract for asking that a single named property be updated.
 */
namespace Smartphone.App.Android.Business.Controls.Framework
{
    public interface IDataUpdater
    {
        void RequestUpdate(string propertyName);
    }
}
