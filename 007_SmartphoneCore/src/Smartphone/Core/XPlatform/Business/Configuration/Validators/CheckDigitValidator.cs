/*
 * Checks a value's check digit with an algorithm chosen either from a record stored in the form's
 * property bag under MatchedRegexProperty, such as one written through a regex validator's
 * ResultProperty, or from the fixed CheckDigitType. When no factory or no algorithm is found, the
 * value passes.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Validators.CheckDigits;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Validators
{
    public class CheckDigitValidator : IValidator
    {
        public string MatchedRegexProperty { get; set; }
        public string CheckDigitFieldName { get; set; }
        public BarcodeMaskCheckDigitType CheckDigitType { get; set; }

        public bool Evaluate(object value)
        {
            ICheckDigitAlgorithm algorithm = null;
            var factory = ServiceRegistry.RequestService<ICheckDigitFactory>();
            // With no check-digit factory registered nothing can be checked, so the value passes;
            // a null value fails only after this test.
            if (factory == null)
            {
                return true;
            }

            if (value == null)
            {
                return false;
            }

            var val = value.ToString();

            if (!string.IsNullOrEmpty(MatchedRegexProperty))
            {
                var viewModel = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                if (viewModel != null)
                {
                    if (viewModel.PropertyBag != null)
                    {
                        // The record's CheckDigitFieldName field holds the algorithm type as an
                        // integer; with no record or no such field, algorithm stays null and the
                        // value passes.
                        if (viewModel.PropertyBag[MatchedRegexProperty] is JObject rec && rec[CheckDigitFieldName] != null)
                        {
                            var checkDigitType = rec.Value<int>(CheckDigitFieldName);
                            algorithm = factory.GetAlgorithm((BarcodeMaskCheckDigitType)checkDigitType);
                        }
                    }
                }
            }
            else
            {
                algorithm = factory.GetAlgorithm(CheckDigitType);
            }

            return algorithm == null || algorithm.ValidateCheckSum(val);
        }
    }
}
