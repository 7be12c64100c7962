// Stand-in for Java.Security (Mono.Android): keys, a KeyStore of secret entries that the app keeps in its files, and message digests.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Android.Runtime;

namespace Java.Security
{
    public partial interface IPrincipal : IJavaObject
    {
    }

    public partial interface IKey : IJavaObject
    {
        string Algorithm { get; }

        string Format { get; }

        byte[] GetEncoded();
    }

    public partial interface IPrivateKey : IKey
    {
    }

    public partial class GeneralSecurityException : Java.Lang.Exception
    {
        public GeneralSecurityException()
        {
        }

        public GeneralSecurityException(string msg) : base(msg)
        {
        }

        public GeneralSecurityException(Java.Lang.Throwable cause) : base(cause)
        {
        }
    }

    public partial class KeyStoreException : GeneralSecurityException
    {
        public KeyStoreException(string msg) : base(msg)
        {
        }
    }

    public partial class SecureRandom : Java.Lang.Object
    {
        public SecureRandom()
        {
        }
    }

    /// <summary>A store of keyed entries; Load and Store read and write it as text lines (alias, algorithm, base64 key).</summary>
    public partial class KeyStore : Java.Lang.Object
    {
        private Dictionary<string, IEntry> _entries;

        private KeyStore(string type)
        {
            Type = type;
        }

        public static string DefaultType => "BKS";

        public string Type { get; }

        public static KeyStore GetInstance(string type) => new KeyStore(type);

        public void Load(System.IO.Stream stream, char[] password)
        {
            _entries = new Dictionary<string, IEntry>();
            if (stream == null)
            {
                return;
            }

            using var reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8, false, 1024, true);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var parts = line.Split('\t');
                if (parts.Length == 3)
                {
                    _entries[parts[0]] = new SecretKeyEntry(new StoredSecretKey(parts[1], Convert.FromBase64String(parts[2])));
                }
            }
        }

        public void Load(ILoadStoreParameter param) => Load(null, null);

        public void Store(System.IO.Stream stream, char[] password)
        {
            using var writer = new System.IO.StreamWriter(stream, new System.Text.UTF8Encoding(false), 1024, true);
            foreach (var entry in Entries)
            {
                if (entry.Value is SecretKeyEntry secret)
                {
                    writer.WriteLine(entry.Key + "\t" + secret.SecretKey.Algorithm + "\t" + Convert.ToBase64String(secret.SecretKey.GetEncoded()));
                }
            }
        }

        public IEntry GetEntry(string alias, IProtectionParameter protParam) => Entries.TryGetValue(alias, out var entry) ? entry : null;

        public void SetEntry(string alias, IEntry entry, IProtectionParameter protParam) => Entries[alias] = entry;

        public void DeleteEntry(string alias) => Entries.Remove(alias);

        private Dictionary<string, IEntry> Entries => _entries ?? throw new KeyStoreException("Uninitialized keystore");

        public partial interface IEntry : IJavaObject
        {
        }

        public partial interface IProtectionParameter : IJavaObject
        {
        }

        public partial interface ILoadStoreParameter : IJavaObject
        {
        }

        public sealed partial class SecretKeyEntry : Java.Lang.Object, IEntry
        {
            public SecretKeyEntry(Javax.Crypto.ISecretKey secretKey)
            {
                SecretKey = secretKey;
            }

            public Javax.Crypto.ISecretKey SecretKey { get; }
        }

        private sealed class StoredSecretKey : Java.Lang.Object, Javax.Crypto.ISecretKey
        {
            private readonly byte[] _encoded;

            public StoredSecretKey(string algorithm, byte[] encoded)
            {
                Algorithm = algorithm;
                _encoded = encoded;
            }

            public string Algorithm { get; }

            public string Format => "RAW";

            public byte[] GetEncoded() => _encoded;
        }
    }

    public abstract partial class MessageDigest : Java.Lang.Object
    {
        private readonly IncrementalHash _hash;

        private protected MessageDigest(string algorithm, IncrementalHash hash)
        {
            Algorithm = algorithm;
            _hash = hash;
        }

        public string Algorithm { get; }

        public static MessageDigest GetInstance(string algorithm)
        {
            HashAlgorithmName name;
            switch (algorithm.ToUpperInvariant().Replace("-", string.Empty))
            {
                case "MD5": name = HashAlgorithmName.MD5; break;
                case "SHA1": name = HashAlgorithmName.SHA1; break;
                case "SHA256": name = HashAlgorithmName.SHA256; break;
                case "SHA384": name = HashAlgorithmName.SHA384; break;
                case "SHA512": name = HashAlgorithmName.SHA512; break;
                default: throw new GeneralSecurityException(algorithm + " MessageDigest not available");
            }

            return new HashDigest(algorithm, IncrementalHash.CreateHash(name));
        }

        public void Update(byte[] input) => _hash.AppendData(input);

        public byte[] Digest() => _hash.GetHashAndReset();

        private sealed class HashDigest : MessageDigest
        {
            public HashDigest(string algorithm, IncrementalHash hash) : base(algorithm, hash)
            {
            }
        }
    }
}
