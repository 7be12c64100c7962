/*
 * Plain data holder with two settable strings, LastUserName and LastLocation.
 */
namespace Smartphone.Core.Settings
{
    public class UserSettings
    {
        public string LastUserName { get; set; }
        public string LastLocation { get; set; }
    }
}
