/*
 * Produces a value from an evaluation context and lists the property names that the value depends
 * on.
 */
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration
{
    public interface IValueGenerator
    {
        object GetValue(EvaluationContext context);
        IEnumerable<string> GetDependencyProperties();
    }
}
