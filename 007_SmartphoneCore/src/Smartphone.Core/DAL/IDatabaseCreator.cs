namespace Smartphone.Core.DAL
{
    /// <summary>
    /// Facilitates creation of a database per platform.
    /// </summary>
    public interface IDatabaseCreator
    {
        /// <summary>
        /// Create the SQLite Database.  Some platforms are create database and then open, some
        /// just open a database - just set the contents of the bundle (which are blank) to be
        /// actual schema.
        /// </summary>
        /// <param name="dbName">The file name of the database file</param>
        void CreateApplicationDatabase(string dbName);

        /// <summary>
        /// Get the path of the database that will be opened.
        /// </summary>
        /// <param name="dbName">The file name of the database file</param>
        /// <returns></returns>
        string GetDatabasePath(string dbName);
    }
}
