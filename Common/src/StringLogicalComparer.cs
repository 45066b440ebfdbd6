/*
 * Compares strings in natural order by walking both with separate indexes: a digit run in each
 * string is compared as a number, and any other pair of characters is compared one at a time after
 * invariant upper-casing, so case is ignored.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Natural order: runs of digits compare by their value, so "D2" comes before "D10".
    /// </summary>
    public class StringLogicalComparer : IComparer<string>
    {
        public static readonly StringLogicalComparer Default = new StringLogicalComparer();

        public int Compare(string x, string y)
        {
            if (x == null || y == null)
                return string.CompareOrdinal(x, y);
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    // Leading zeros are trimmed so "007" and "7" compare as equal. A longer run is
                    // then the larger number, and runs of equal length compare ordinally. For "9"
                    // against "10", the lengths 1 and 2 give -1 without parsing, so long runs
                    // cannot overflow.
                    string a = x.Substring(si, i - si).TrimStart('0'), b = y.Substring(sj, j - sj).TrimStart('0');
                    int result = a.Length != b.Length ? a.Length.CompareTo(b.Length) : string.CompareOrdinal(a, b);
                    if (result != 0)
                        return result;
                }
                else
                {
                    int result = char.ToUpperInvariant(x[i]).CompareTo(char.ToUpperInvariant(y[j]));
                    if (result != 0)
                        return result;
                    i++;
                    j++;
                }
            }
            // When either string runs out, the one with fewer characters left sorts first, so "D2"
            // comes before "D2x".
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
