/*
 * Contract for a named control that lists the properties it depends on and says whether a change
 * to a given property name means it must refresh.
 */
using System.Collections.Generic;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public interface IRefreshableControl
    {
        bool RequiresRefresh(string propertyName);

        string ControlName { get; }

        IEnumerable<string> GetDependencyProperties();
    }
}
