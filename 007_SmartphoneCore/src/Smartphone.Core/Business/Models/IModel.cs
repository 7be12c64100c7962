/*
 * A model that exposes a single HandleReferenceData step for its reference data.
 */
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Models
{
    public interface IModel
    {
        void HandleReferenceData();
    }
}
