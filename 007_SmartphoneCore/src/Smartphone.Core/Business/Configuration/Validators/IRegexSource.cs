/*
 * A value test that also exposes the regular expression Match it produced.
 */
using System.Text.RegularExpressions;

namespace Smartphone.Core.Business.Configuration.Validators
{
    public interface IRegexSource
    {
        Match RegexMatch { get; }
        bool Evaluate(object value);
    }
}
