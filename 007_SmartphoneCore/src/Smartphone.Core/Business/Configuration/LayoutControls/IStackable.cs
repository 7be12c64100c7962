namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public interface IStackable
    {
        string Name { get; set; }
    }
}
