namespace Smartphone.Core.Business.Contracts
{
    /// <summary>
    /// This interface is used as an generic inport or output contract for services.
    /// Though we would rather use classes, this contrct is needed when an abstract resord comes in or goes out.
    /// It is mostly for command pattern stuff.
    /// </summary>
    public interface IBusinessEntity
    {
        /// <summary>
        /// This int key is what the generic IDatabase methods such as GetItem and DeleteItem look
        /// up.
        /// </summary>
        int Id { get; set;}
    }
}
