/*
 * The two rules a page checklist can be validated by; AllFieldsRequired is zero.
 */
namespace Smartphone.Core.Business.Configuration.Validators
{
    public enum PageChecklistValidationType
    {
        AllFieldsRequired,
        NoFailRequired
    }
}
