/*
 * Keeps string values under string keys in a KeyStore of the platform's default type, persisted to
 * a private app file. Each value is wrapped as a raw secret-key entry and read back by decoding
 * its bytes as UTF-8. The store is loaded lazily on the first public call. After every save or
 * delete, the whole store is rewritten to the file, with a static lock serialising file access
 * across instances.
 */
using System;
using System.IO;
using System.Text;
using Android.App;
using Android.Content;
using Android.Security;
using Android.Util;
using Java.IO;
using Java.Security;
using Java.Lang;
using Javax.Crypto;
using Smartphone.Core.Framework;
using Stream = System.IO.Stream;

namespace Smartphone.App.Android.Business.Providers
{
    public class AndroidKeychainProvider : IKeychainProvider
    {
        /// <summary>
        /// Static, so that every instance shares one lock over the same file.
        /// </summary>
        private static readonly object fileLock = new object();

        private Context _context;

        private KeyStore _ks;

        private static string MakeAlias(string serviceId)
        {
            // Every key is stored under an alias with a leading dash; for example, "token" becomes
            // "-token".
            return "-" + serviceId;
        }

        public void SaveKeychainValue(string key, string value)
        {
            if (_ks == null)
            {
                CreateStore();
            }
            string alias = MakeAlias(key);
            var keyEntry = new KeyStore.SecretKeyEntry(new SecretAccount(value));
            // Setting an alias that already exists replaces its value, and the file is rewritten
            // straight away.
            _ks.SetEntry(alias, keyEntry, null);
            Save();
        }

        public string RetrieveKeychainValue(string key)
        {
            if (_ks == null)
            {
                CreateStore();
            }
            string alias = MakeAlias(key);
            var keyEntry = _ks.GetEntry(alias, null) as KeyStore.SecretKeyEntry;
            if (keyEntry != null)
            {
                // These are the bytes held by SecretAccount, decoded with the same UTF-8 encoding
                // used when saving.
                var seKey = keyEntry.SecretKey.GetEncoded();
                var x = Encoding.UTF8.GetString(seKey);
                return x;
            }
            // A missing alias, or an entry that is not a secret-key entry, gives null.
            return null;
        }

        public bool KeychainValueExists(string key)
        {
            // A stored empty string counts as absent.
            return !string.IsNullOrEmpty(RetrieveKeychainValue(key));
        }

        public void DeleteKeychainValue(string key)
        {
            if (_ks == null)
            {
                CreateStore();
            }
            var entry = MakeAlias(key);
            _ks.DeleteEntry(entry);
            Save();
        }

        private void CreateStore()
        {
            _context = Application.Context;

            _ks = KeyStore.GetInstance(KeyStore.DefaultType);

            try
            {
                lock (fileLock)
                {
                    using (var file = _context.GetFileStreamPath(FileName))
                    {
                        // If there is no saved file yet, the store starts empty instead of
                        // failing.
                        if (file != null && file.Exists())
                        {
                            using (var stream = _context.OpenFileInput(FileName))
                            {
                                _ks.Load(stream, null);
                            }
                        }
                        else
                        {
                            _ks.Load(null);
                        }
                    }
                }

            }
            catch (Java.IO.FileNotFoundException)
            {
                Log.Debug("fluid", "file not found!!!!  :(  Fluid.Accounts");
                // A file that vanishes between the existence check and opening is also treated as
                // an empty store.
                _ks.Load(null);
            }

        }

        private void Save()
        {
            lock (fileLock)
            {
                using (var outf = _context.OpenFileOutput(FileName, FileCreationMode.Private))
                {
                    // Writes the entire store, replacing the file's previous contents.
                    _ks.Store(outf, null);
                }
            }
        }

        private const string FileName = "Fluid.Accounts";

        /// <summary>
        /// A minimal ISecretKey that carries a value's UTF-8 bytes with RAW as both algorithm and
        /// format, so that arbitrary strings can be kept as secret-key entries.
        /// </summary>
        private class SecretAccount : Java.Lang.Object, ISecretKey
        {


            private byte[] bytes;

            public SecretAccount(string password)
            {
                bytes = Encoding.UTF8.GetBytes(password);
            }

            public byte[] GetEncoded()
            {
                return bytes;
            }

            public string Algorithm
            {
                get
                {
                    return "RAW";
                }
            }

            public string Format
            {
                get
                {
                    return "RAW";
                }
            }
        }
    }
}
