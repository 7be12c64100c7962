/*
 * Separates ordinary pages (Default, the zero value) from child-detail pages.
 */
namespace Smartphone.Core.Business.Configuration
{
    public enum PageType
    {
        Default,
        ChildDetail
    }
}
