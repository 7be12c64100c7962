using System;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Controls
{
    /// <summary>
    /// Compares values as text in natural order: runs of digits compare by their number, so "Item 2" sorts before "Item 10".
    /// Used for <see cref="SortFieldType.NaturalString"/>.
    /// </summary>
    public class NaturalSortComparer : IComparer<object>
    {
        private readonly StringComparison _comparison;

        public NaturalSortComparer(bool ignoreCase)
        {
            _comparison = ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
        }

        public int Compare(object x, object y)
        {
            var a = x?.ToString();
            var b = y?.ToString();
            if (a == null || b == null)
            {
                return a == null ? (b == null ? 0 : -1) : 1;
            }

            int i = 0, j = 0;
            while (i < a.Length && j < b.Length)
            {
                int result;
                if (char.IsDigit(a[i]) && char.IsDigit(b[j]))
                {
                    result = CompareNumbers(ReadRun(a, ref i, true), ReadRun(b, ref j, true));
                }
                else
                {
                    result = string.Compare(ReadRun(a, ref i, false), ReadRun(b, ref j, false), _comparison);
                }
                if (result != 0)
                {
                    return result;
                }
            }
            return (a.Length - i).CompareTo(b.Length - j);
        }

        private static string ReadRun(string s, ref int index, bool digits)
        {
            int start = index;
            while (index < s.Length && char.IsDigit(s[index]) == digits)
            {
                index++;
            }
            return s.Substring(start, index - start);
        }

        private static int CompareNumbers(string a, string b)
        {
            var x = a.TrimStart('0');
            var y = b.TrimStart('0');
            if (x.Length != y.Length)
            {
                return x.Length.CompareTo(y.Length);
            }
            var result = string.CompareOrdinal(x, y);
            return result != 0 ? result : a.Length.CompareTo(b.Length);
        }
    }
}
