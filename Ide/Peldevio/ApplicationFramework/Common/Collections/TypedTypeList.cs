/*
 * A list of Type objects that accepts only types assignable to T. Insertions and replacements both
 * pass through one check, which throws ArgumentException for any other type.
 */
using System;
using System.Collections.ObjectModel;

namespace Peldevio.ApplicationFramework.Common.Collections
{
    public class TypedTypeList<T> : Collection<Type> where T : class
    {
        protected override void InsertItem(int index, Type item)
        {
            CheckItemType(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, Type item)
        {
            CheckItemType(item);
            base.SetItem(index, item);
        }

        private static void CheckItemType(Type item)
        {
            // IsAssignableFrom accepts T itself, its subclasses and its implementers; it returns
            // false for null, so null is rejected too.
            if (!typeof(T).IsAssignableFrom(item))
            {
                throw new ArgumentException(string.Format(Resources.NotOfTypeException, typeof(T).Name));
            }
        }
    }
}
