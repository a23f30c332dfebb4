/*
 * Compares strings with StrCmpLogicalW, behind both the non-generic and the generic comparer
 * interfaces. Null sorts before any non-null value, and two nulls are equal.
 */
using System.Collections;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public class AlphaNumericStringComparer : IComparer, IComparer<string>
    {
        #region IComparer Members

        /// <summary>
        /// Mixed or non-string arguments fall through to Comparer.Default, so this overload can
        /// also order other IComparable values after the same null handling.
        /// </summary>
        public int Compare(object x, object y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            if (x is string && y is string)
            {
                return SafeNativeMethods.StrCmpLogicalW((string)x, (string)y);
            }

            // This handles a string against an int, or two non-strings. Comparer.Default throws
            // ArgumentException when neither argument implements IComparable.
            return Comparer.Default.Compare(x, y);
        }

        #endregion IComparer Members

        #region IComparer<string> Members

        public int Compare(string x, string y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            return SafeNativeMethods.StrCmpLogicalW(x, y);
        }

        #endregion IComparer<string> Members

        /// <summary>
        /// Shared instance for callers that need an IComparer or IComparer&lt;string&gt; without
        /// allocating one.
        /// </summary>
        public static AlphaNumericStringComparer Instance = new AlphaNumericStringComparer();
    }
}
