/*
 * A partial interface that gives a stackable item a settable name.
 */
namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public partial interface IStackable
    {
        string Name { get; set; }
    }
}
