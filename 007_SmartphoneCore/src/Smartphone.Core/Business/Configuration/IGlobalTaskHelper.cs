namespace Smartphone.Core.Business.Configuration
{
    public interface IGlobalTaskHelper
    {
        /// <summary>
        /// Get-only, so the property bag reference cannot be replaced through this interface.
        /// </summary>
        PropertyBag PropertyBag { get; }
    }
}
