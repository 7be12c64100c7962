/*
 * Maps one string to another through a single Transform call.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.LayoutControls;

namespace Smartphone.Core.Business.Configuration
{
    public interface IValueTransform
    {
        string Transform(string value);
    }
}
