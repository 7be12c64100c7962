/*
 * Selects where a form places input focus when it is shown.
 */
namespace Smartphone.Core.Business.Configuration
{
    public enum FocusType
    {
        Default,
        FirstEmptyTextBox
    }
}
