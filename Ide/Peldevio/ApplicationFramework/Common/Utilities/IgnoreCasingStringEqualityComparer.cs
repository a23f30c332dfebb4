/*
 * Compares strings without regard to case under the current culture, and hashes the upper-cased
 * text so strings that differ only in case share a hash code.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public class IgnoreCasingStringEqualityComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            return x.Equals(y, StringComparison.CurrentCultureIgnoreCase);
        }

        public int GetHashCode(string obj)
        {
            return obj.ToUpper().GetHashCode();
        }
    }
}
