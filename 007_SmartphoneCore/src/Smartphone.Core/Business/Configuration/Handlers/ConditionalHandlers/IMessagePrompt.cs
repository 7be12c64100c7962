/*
 * Contract for a prompt's buttons: whether Yes/No buttons are used, and the label lists for the OK
 * and Cancel buttons.
 */
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Controls;

namespace Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers
{
    public interface IMessagePrompt
    {
        bool UseYesNoButtons { get; }
        List<DynamicControlLabel> OkButtonLabels { get; }
        List<DynamicControlLabel> CancelButtonLabels { get; }
    }
}
