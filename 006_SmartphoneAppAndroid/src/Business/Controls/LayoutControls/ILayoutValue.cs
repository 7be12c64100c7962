/*
 * Contract for layouts that accept a new value of any type.
 */
namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public interface ILayoutValue
    {
        void UpdateValue(object value);
    }
}
