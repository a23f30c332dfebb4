using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.MultiLanguage
{
    /// <summary>
    /// Manages multiple resource items being bound to a multi-binding.
    /// </summary>
    public class MultiTextBindingsAndResourceItemsManager : IDisposable
    {
        #region Constructors & Destructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public MultiTextBindingsAndResourceItemsManager(DependencyObject target, DependencyProperty dependencyProperty)
        {
            m_target = target;
            m_dependencyProperty = dependencyProperty;
            m_multiLanguagePropertyBinder = new MultiLanguagePropertyBinder();

            StringIntervalsInitialization();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the <see cref="Texts"/> to display to the property.
        /// </summary>
        private void StringIntervalsInitialization()
        {
            // A target that supplies its own string intervals takes precedence over the property
            // value. If the value is not an IList, Texts stays null and no changes are tracked.
            var stringIntervalsHolder = m_target as ISupportStringIntervals;
            if (stringIntervalsHolder != null)
            {
                Texts =  stringIntervalsHolder.Intervals;
            }
            else
            {
                Texts = m_target.GetValue(m_dependencyProperty) as IList;
            }

        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets texts to display in the <see cref="MultiBinding"/>s.
        /// </summary>
        public IList Texts
        {
            get { return m_texts; }
            set
            {
                // Assigning the same list again returns early, so the handler is never attached
                // twice to one list.
                if (m_texts == value)
                {
                    return;
                }

                // Unsubscribes from the old list before the swap, so a replaced list no longer
                // drives this manager's bindings.
                RemoveListChangedHandler(m_texts);

                m_texts = value;

                SetListChangedHandler(m_texts);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the <see cref="IBindingList.ListChanged"/> handler to handle changes to the collection.
        /// </summary>
        /// <param name="oldTexts">Collection to set.</param>
        private void SetListChangedHandler(IList oldTexts)
        {
            var oldBindingList = oldTexts as IBindingList;
            if (oldBindingList != null)
            {
                oldBindingList.ListChanged += OldBindingList_ListChanged;
            }
        }

        /// <summary>
        /// Removes the <see cref="IBindingList.ListChanged"/> handler.
        /// </summary>
        /// <param name="oldTexts">Collection to remove.</param>
        private void RemoveListChangedHandler(IList oldTexts)
        {
            var oldBindingList = oldTexts as IBindingList;
            if (oldBindingList != null)
            {
                oldBindingList.ListChanged -= OldBindingList_ListChanged;
            }
        }

        /// <summary>
        /// Event handler for the <see cref="IBindingList.ListChanged"/> event.
        /// </summary>
        /// <param name="sender">Object that threw the event.</param>
        /// <param name="actionEventArgs">Arguments for event.</param>
        private void OldBindingList_ListChanged(object sender, ListChangedEventArgs actionEventArgs)
        {
            switch (actionEventArgs.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    AddNewBinding(actionEventArgs.NewIndex);
                    break;
                case ListChangedType.ItemChanged:
                    UpdateBindings(actionEventArgs.NewIndex);
                    break;
                case ListChangedType.ItemDeleted:
                    DeleteBinding(actionEventArgs.OldIndex, actionEventArgs.NewIndex);
                    break;
                case ListChangedType.Reset:
                    ResetBindings();
                    break;
                // Moves are ignored, so after a move the resource indexes no longer match the list
                // positions.
                case ListChangedType.ItemMoved: // Not handled
                    break;

            }
        }

        /// <summary>
        /// Adds a new binding of property to an item in texts.
        /// </summary>
        /// <param name="index">Index of item to bind.</param>
        private void AddNewBinding(int index)
        {
            // ToString throws if the entry added at this index is null.
            string text = m_texts[index].ToString();
            // WPF forbids changing a multi-binding once it is in use, so the current one is
            // cloned, extended and set again instead of being edited in place.
            MultiBinding cloneMultiBinding = BindingOperations.GetMultiBinding(m_target, m_dependencyProperty);
            if(cloneMultiBinding == null)
            { return; }
            MultiBinding newMultiBinding = m_multiLanguagePropertyBinder.CloneMultiBinding(cloneMultiBinding);

            string propertyName = m_dependencyProperty.Name;
            // Later resource items move one index up, starting from the last, so indexes never collide.
            for (int i = m_texts.Count - 2; i >= index; --i)
            {
                var shiftedResourceItem = m_multiLanguagePropertyBinder.FindIndexedResourceItem(m_target, propertyName, i);
                if (shiftedResourceItem != null)
                {
                    shiftedResourceItem.PropertyName = String.Format(StringTableMultiLanguageCommonrm.MultiTextDownLevelIndexPropertyNameFormat, propertyName, i + 1);
                }
            }
            IDesignerResourceItem designerResourceItem =
                       m_multiLanguagePropertyBinder.GetOrAddResourceItem(m_target, propertyName, index, text, null);
            Binding binding = m_multiLanguagePropertyBinder.CreateBinding(designerResourceItem, null);
            newMultiBinding.Bindings.Insert(Math.Min(index, newMultiBinding.Bindings.Count), binding);

            // Setting the clone replaces the previous multi-binding on the property.
            BindingOperations.SetBinding(m_target, m_dependencyProperty, newMultiBinding);
        }

        /// <summary>
        /// Deletes a specific binding from the multi-binding.
        /// </summary>
        /// <param name="index">Index of item that was deleted.</param>
        /// <param name="indexOfResource">Index of the <see cref="IDesignerResourceItem"/> to remove.</param>
        private void DeleteBinding(int index, int indexOfResource)
        {
            // Uses NewIndex as the resource index. For a delete, IBindingList reports the removed
            // position in NewIndex, while the index argument is not used here.
            var resourceItem = m_multiLanguagePropertyBinder.FindIndexedResourceItem(m_target, m_dependencyProperty.Name, indexOfResource);
            if (resourceItem == null)
            {
                return;
            }

            MultiBinding cloneMultiBinding = BindingOperations.GetMultiBinding(m_target, m_dependencyProperty);
            if (cloneMultiBinding == null)
            {
                return;
            }
            MultiBinding newMultiBinding = m_multiLanguagePropertyBinder.CloneMultiBinding(cloneMultiBinding);

            // Matches on the resource item found by index rather than on position, because the
            // bindings in the multi-binding need not be in the same order as the texts. The cast
            // assumes every child is a Binding and throws if any is not.
            var binding = newMultiBinding.Bindings.Where(bindingBase => ((Binding)bindingBase).Source == resourceItem).FirstOrDefault();
            if (binding != null)
            {
                newMultiBinding.Bindings.Remove(binding);
            }

            m_multiLanguagePropertyBinder.RemoveResourceItem(resourceItem);

            // Re-indexing runs only after the deleted item has been removed, so that the lookup at
            // each later index cannot return the removed item.
            AdjustIndexesAndReIndexResourceItems(indexOfResource);

            BindingOperations.SetBinding(m_target, m_dependencyProperty, newMultiBinding);
        }

        /// <summary>
        /// Updates the indexes and <see cref="IDesignerResourceItem"/> for each item.
        /// </summary>
        /// <param name="startIndex">Index to start processing from.</param>
        private void AdjustIndexesAndReIndexResourceItems(int startIndex)
        {
            for (int i = startIndex; i < m_texts.Count; ++i)
            {
                var resourceItem = m_multiLanguagePropertyBinder.FindIndexedResourceItem(m_target, m_dependencyProperty.Name, i + 1);
                if (resourceItem == null)
                {
                    continue;
                }

                // Each later resource item is renamed one index down: the item at i + 1 becomes i.
                // If two texts follow a deleted index 1, items 2 and 3 become 1 and 2, so index
                // lookups stay in step with the list.
                resourceItem.PropertyName = String.Format(StringTableMultiLanguageCommonrm.MultiTextDownLevelIndexPropertyNameFormat, m_dependencyProperty.Name, i);
            }
        }

        /// <summary>
        /// Updates the indexes and <see cref="IDesignerResourceItem"/> for each item.
        /// </summary>
        /// <param name="index">Item's index that changed.</param>
        private void UpdateBindings(int index)
        {
            // Only the stored value is updated; the multi-binding keeps its existing child
            // binding.
            var resourceItem = m_multiLanguagePropertyBinder.FindIndexedResourceItem(m_target, m_dependencyProperty.Name, index);
            var resourceItemWithCurrentValue = resourceItem as IResourceItem;
            // Returns without effect when no item exists at this index or when the item is not an
            // IResourceItem.
            if (resourceItemWithCurrentValue == null)
            {
                return;
            }

            // ToString throws if the changed entry is null.
            resourceItemWithCurrentValue.CurrentValue = m_texts[index].ToString();
        }

        /// <summary>
        /// Handles a reset when <see cref="m_texts"/> is cleared.
        /// </summary>
        private void ResetBindings()
        {
            // Every resource item behind the current child bindings is removed before the binding
            // is cleared; otherwise they would stay registered once the binding is gone.
            var cloneMultiBinding = BindingOperations.GetMultiBinding(m_target, m_dependencyProperty);
            if (cloneMultiBinding != null)
            {
                foreach (var bindingBase in cloneMultiBinding.Bindings)
                {
                    var designerResourceItem = ((Binding)bindingBase).Source as IDesignerResourceItem;
                    if (designerResourceItem != null)
                    {
                        m_multiLanguagePropertyBinder.RemoveResourceItem(designerResourceItem);
                    }
                }
            }

            BindingOperations.ClearBinding(m_target, m_dependencyProperty);
            // Rebuilds the binding from the list as it is now, which may already hold items again
            // after the reset.
            m_multiLanguagePropertyBinder.BindIndexProperties(m_target, m_dependencyProperty, Texts);
        }

        #endregion

        #region Private Fields

        private IList m_texts;
        private readonly DependencyObject m_target;
        private readonly DependencyProperty m_dependencyProperty;
        private readonly MultiLanguagePropertyBinder m_multiLanguagePropertyBinder;
        #endregion

        #region IDisposable Support

        /// <summary>
        /// Stops listening to changes of the texts collection.
        /// </summary>
        private void ReleaseListChangedHandler()
        {
            // Only the subscription is released. Resource items and bindings stay on the target.
            RemoveListChangedHandler(m_texts);
        }

        /// <summary>
        /// Releases the subscription to the texts collection.
        /// </summary>
        void IDisposable.Dispose()
        {
            ReleaseListChangedHandler();
        }

        #endregion
    }
}
