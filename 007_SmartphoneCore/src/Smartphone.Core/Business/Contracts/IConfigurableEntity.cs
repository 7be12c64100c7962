namespace Smartphone.Core.Business.Contracts
{
    /// <summary>
    /// Make business entities implement this interface if the entity is used with Menagerie WebApi and Configuration Helpers.
    /// </summary>
    public interface IConfigurableEntity : IBusinessEntity
    {
        /// <summary>
        /// PropertyBag is held here as a string, not as the PropertyBag type.
        /// </summary>
        string PropertyBag { get; set; }
    }
}
