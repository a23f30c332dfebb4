using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// General class for working with ItemContainers of an ItemsControl
    /// </summary>
    /// <typeParam name="T">A container for items in the ItemsControl</typeParam>
    public partial class ItemContainerHelper<T> where T : DependencyObject
    {
        #region Private Members

        private readonly ItemsControl itemsControl;

        #endregion Private Members

        #region Construction

        /// <summary>
        /// Creates an instance of ItemContainerHelper
        /// </summary>
        /// <param name="itemsControl">ItemsControl to aid in working with its items</param>
        public ItemContainerHelper(ItemsControl itemsControl)
        {
            this.itemsControl = itemsControl;
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// Gets the itemscontrol
        /// </summary>
        protected ItemsControl ItemsControl
        {
            get { return itemsControl; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets the item container from a given point
        /// </summary>
        /// <param name="point">The point to hit</param>
        /// <returns>The container at a given point</returns>
        public T GetItemContainerFromPoint(Point point)
        {
            // A point outside every element gives null, which this method returns as no container.
            DependencyObject dob = this.ItemsControl.InputHitTest(point) as DependencyObject;
            if (null == dob) return null;

            // The hit element itself is returned when it is already of type T, before the ancestor
            // walk runs.
            if (null != dob as T) return (T)dob;

            return GetParentItemContainer(dob);
        }

        /// <summary>
        /// Gets the data object from a given point
        /// </summary>
        /// <param name="point">The point to hit</param>
        /// <returns>The data object at a given point</returns>
        public virtual object GetDataObjectFromPoint(Point point)
        {
            T element = this.GetItemContainerFromPoint(point);
            if (null == element) return null;
            // Returns the data item bound to the container, or DependencyProperty.UnsetValue when
            // the generator does not own it.
            return this.ItemsControl.ItemContainerGenerator.ItemFromContainer(element);
        }

        #endregion Methods
    }
}
