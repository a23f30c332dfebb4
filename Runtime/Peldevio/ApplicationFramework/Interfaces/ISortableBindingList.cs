/*
 * Sorts a binding list by a property descriptor or by a property name, each with a direction; a
 * third ApplySort takes no arguments.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISortableBindingList
    {
        PropertyDescriptor SortProperty { get; set; }
        string SortPropertyName { get; set; }
        void ApplySort(PropertyDescriptor property, ListSortDirection direction);
        void ApplySort(string propertyName, ListSortDirection direction);
        void ApplySort();
    }
}
