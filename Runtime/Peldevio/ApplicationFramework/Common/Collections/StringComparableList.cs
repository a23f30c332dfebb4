/*
 * List that compares and equates by text and ignores item order. ToString sorts the items' string
 * forms and joins them with the Period constant, so [b, a] and [a, b] give the same string.
 * CompareTo compares these strings ordinally, and Equals also requires equal counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Common.GlobalDataCF;

namespace Peldevio.ApplicationFramework.Common.Collections
{
    public class StringComparableList<T> : List<T>, IComparable
    {
        public StringComparableList() : base()
        {
        }

        public StringComparableList(IEnumerable<T> collection) : base(collection)
        {
        }

        public int CompareTo(object obj)
        {
            var cmp = obj as StringComparableList<T>;
            // A null or a non-list argument gives -1, so it ranks after this list.
            return cmp == null ? -1 : String.CompareOrdinal(ToString(), cmp.ToString());
        }

        public override bool Equals(object obj)
        {
            var objlist = obj as StringComparableList<T>;
            if (objlist == null)
                return false;

            // The count check separates lists whose joined strings match but whose item counts
            // differ.
            return objlist.Count == Count && CompareTo(objlist) == 0;
        }

        public override string ToString()
        {
            var s = this.Select(c => c.ToString()).ToArray();
            Array.Sort(s);
            return String.Join(GlobalDataCF.Constants.Period, s);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() ;
        }
    }
}
