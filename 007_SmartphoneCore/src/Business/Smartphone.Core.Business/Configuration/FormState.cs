/*
 * Marks whether a form accepts input or is disabled.
 */
namespace Smartphone.Core.Business.Configuration
{
    #region FormState

    public enum FormState
    {
        Enabled,
        Disabled
    }
    #endregion
}
