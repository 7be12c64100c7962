/*
 * A validator that carries the error messages to show and a friendly name on top of Evaluate.
 */
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Controls;

namespace Smartphone.Core.Business.Configuration.Validators
{
    public interface IMessageValidator : IValidator
    {
        List<DynamicControlMessage> ErrorMessages { get; }
        string FriendlyName { get; }
    }
}
