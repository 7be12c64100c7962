/*
 * Passes a value only if every validator in Validators passes, and a null or empty list passes.
 * Any stops at the first failure, so later validators and their side effects are skipped.
 */
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Validators
{
    public class CombinedValidator : IValidator
    {
        public List<IValidator> Validators { get; set; }

        public bool Evaluate(object value)
        {
            if (Validators == null)
            {
                return true;
            }

            if (Validators.Any(v => !v.Evaluate(value)))
            {
                return false;
            }

            return true;
        }
    }
}
