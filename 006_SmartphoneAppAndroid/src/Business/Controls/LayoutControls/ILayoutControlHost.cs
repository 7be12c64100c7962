/*
 * Contract for layouts that keep a list of the names of the controls they host and can rebuild
 * that list.
 */
using System.Collections.Generic;
using Smartphone.App.Android.Business.Controls.Framework;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public interface ILayoutControlHost
    {
        List<string> HostedControls { get; }

        void UpdateHostedControls();
    }
}
