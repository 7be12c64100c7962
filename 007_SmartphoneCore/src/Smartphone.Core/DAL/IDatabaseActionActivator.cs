namespace Smartphone.Core.DAL
{
    /// <summary>
    /// This object activates database actions on the thread without the db.  It's used to combat
    /// connection errors.
    /// </summary>
    public interface IDatabaseActionActivator
    {
        /// <summary>
        /// Executes the action.
        /// </summary>
        void Execute();
    }
}
