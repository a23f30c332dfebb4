/*
 * Bindable list of actions that turns property changes of its members into ItemChanged
 * notifications and can flatten multi-actions. Each insert, replace, remove and clear hooks or
 * unhooks the item's PropertyChanged handler around the base call, so only actions currently in
 * the list report through it.
 */
using System;
using System.ComponentModel;
using Core.Api.Actions.Interfaces;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [Serializable]
    public class ActionList : BindingList<IAction>
    {
        protected override void InsertItem(int index, IAction item)
        {
            HookPropertyChanged(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, IAction item)
        {
            // Unhook the outgoing action first so it no longer raises ItemChanged for this list
            // once replaced.
            UnhookPropertyChanged(Items[index]);
            HookPropertyChanged(item);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            IAction action = Items[index];
            UnhookPropertyChanged(action);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // Unhook before the base clears, because afterwards Items is empty and the handlers
            // could no longer be reached.
            foreach (IAction action in Items)
            {
                UnhookPropertyChanged(action);
            }
            base.ClearItems();
        }

        private void HookPropertyChanged(IAction action)
        {
            // Actions without INotifyPropertyChanged are still stored but never raise ItemChanged.
            INotifyPropertyChanged inpc = action as INotifyPropertyChanged;
            if (inpc != null)
            {
                inpc.PropertyChanged += OnActionChanged;
            }
        }

        private void UnhookPropertyChanged(IAction action)
        {
            INotifyPropertyChanged inpc = action as INotifyPropertyChanged;
            if (inpc != null)
            {
                inpc.PropertyChanged -= OnActionChanged;
            }
        }

        private void OnActionChanged(object sender, PropertyChangedEventArgs e)
        {
            IAction action = (IAction)sender;
            // IndexOf finds the first match, so an action added twice is hooked twice and both
            // notifications name its first index.
            int index = Items.IndexOf(action);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
        }

        /// <summary>
        /// Recursively flattens Multiactions, i. e. removes all Multi- and ConditionActions and appends just the contained Actions to the current ActionList.
        /// </summary>
        /// <returns></returns>
        public ActionList Flatten()
        {
            // A new list is built and this one is left unchanged; a multi-action adds whatever its
            // own Flatten returns, or nothing when that is null.
            ActionList flatActionList = new ActionList();
            foreach (IAction action in this)
            {
                IMultiAction multiAction = action as IMultiAction;
                if (multiAction == null)
                    flatActionList.Add(action);
                else
                {
                    IAction flatListAction = multiAction.Flatten();
                    if (flatListAction != null)
                        flatActionList.Add(flatListAction);
                }
            }
            return flatActionList;
        }
    }
}
