/*
 * Contract for layouts that can switch an error display on or off and report whether they have an
 * error.
 */
namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public interface ILayoutError
    {
        void SetErrorMode(bool display);

        bool HasError();
    }
}
