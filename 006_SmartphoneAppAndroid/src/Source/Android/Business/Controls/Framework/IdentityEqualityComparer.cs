/*
 * Compares by reference and hashes with the runtime's identity hash, ignoring any Equals or
 * GetHashCode override, so equal-valued objects stay distinct keys.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    public sealed class IdentityEqualityComparer<T> : IEqualityComparer<T> where T : class
    {
        public int GetHashCode(T value)
        {
            return RuntimeHelpers.GetHashCode(value);
        }

        public bool Equals(T left, T right)
        {
            return left == right;   // Reference identity comparison
        }
    }
}
