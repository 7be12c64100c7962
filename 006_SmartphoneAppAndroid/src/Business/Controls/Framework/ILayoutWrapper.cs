/*
 * Wrapper contract for layout controls that reports its layout control type and accepts a JSON
 * object as host data.
 */
using Android.Views;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.LayoutControls;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    public interface ILayoutWrapper : IWrapper
    {
        LayoutControlType ControlType { get; }

        void SetHostObject(JObject data);
    }
}
