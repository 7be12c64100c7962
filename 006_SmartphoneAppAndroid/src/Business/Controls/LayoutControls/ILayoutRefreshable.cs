/*
 * Contract for layouts that can redraw themselves on request.
 */
namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public interface ILayoutRefreshable
    {
        void Refresh();
    }
}
