/*
 * String key/value storage contract, with save, retrieve, existence check and delete by key.
 */
namespace Smartphone.Core.Framework
{
    public interface IKeychainProvider
    {
        void SaveKeychainValue(string key, string value);
        string RetrieveKeychainValue(string key);
        bool KeychainValueExists(string key);
        void DeleteKeychainValue(string key);
    }
}
