/*
 * Contract for controls that toggle an error state, track pending errors and metadata, and inline
 * display.
 */
using Smartphone.Core.Business.Configuration;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    public interface IErrorHighlighting
    {
        void SetError(bool value);

        bool IsPendingError { get; set; }

        PropertyMetadata Metadata { get; set; }

        bool DisplayInlineErrors { get; set; }
    }
}
