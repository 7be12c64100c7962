using Newtonsoft.Json;

namespace Smartphone.Core.Business.Configuration.Validators
{
    /// <summary>
    /// Validator interface
    /// 
    /// Note: If you add functionality to any of the validators please edit
    /// "DynamicValidator" as it documents all of the available validators
    /// </summary>
    public interface IValidator
    {
        /// <summary>
        /// The value is typed as object, so it may be null or of any type.
        /// </summary>
        bool Evaluate(object value);
    }
}
