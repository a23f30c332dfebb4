/*
 * Chooses which ribbon tab to show for an editor selection, and decides when the ribbon content is
 * refreshed. The per-type item counts of the last changed selection are kept, and Update compares
 * each new selection against them. Only when the selection counts as changed does it fetch the
 * visible containers from the context manager, store new counts and later call UpdateContent. The
 * tab is chosen in this order: the graphics tab for a single selected screen, then the current tab
 * if a visible container owns it, then a default tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Component.Api.Design;

namespace Peldevio.ApplicationFramework.Tools.Ribbon.Strategies
{
    public class SimpleRibbonStrategy : RibbonStrategy
    {
        /// <summary>
        /// Maps each runtime type in the last changed selection to its number of items, for example
        /// [A, A, B] gives A:2, B:1.
        /// </summary>
        private readonly Dictionary<Type, int> _selectedTypeCountByTypes;
        /// <summary>
        /// Holds the containers from the last changed selection; when a selection counts as the
        /// same, this list is returned again.
        /// </summary>
        private List<IRibbonContextContainer> _visibleContainers;

        public SimpleRibbonStrategy(IRibbonContextManager ribbonContextManager) : base(ribbonContextManager)
        {
            _selectedTypeCountByTypes = new Dictionary<Type, int>();
            _visibleContainers = new List<IRibbonContextContainer>();
        }

        private static bool IsScreenSelected(ICollection selection)
        {
            bool isScreenSelected;
            // True only when exactly one item is selected and that item implements IScreen.
            if (selection.Count == 1)
            {
                isScreenSelected = selection.OfType<IScreen>().Any();
            }
            else
            {
                isScreenSelected = false;
            }
            return isScreenSelected;
        }

        /// <summary>
        /// When the selection is unchanged, isSelectionSame stays true: the tab is still chosen, but the
        /// ribbon content is not refreshed.
        /// </summary>
        protected override IList<IRibbonContextContainer> Update(ICollection selection, object primarySelection)
        {
            bool isSelectionSame = true;
            if (!IsSelectionSame(selection))
            {
                _visibleContainers = RibbonContextManager.SetVisibleContextContainersForSelection(selection);
                UpdateSelectedTypeCountByTypeDictionay(selection);
                isSelectionSame = false;
            }
            if (IsScreenSelected(selection))
            {
                RibbonContextManager.SelectRibbonTab(RibbonNames.GraphicsTabName);
                if (!isSelectionSame)
                {
                    RibbonContextManager.UpdateContent(_visibleContainers);
                }
                return _visibleContainers;
            }
            string selectedTabName = string.Empty;
            // A minimized ribbon with no selected tab falls back to the graphics tab name instead
            // of reading a tab name.
            if (RibbonContextManager.IsRibbonMinimized && RibbonContextManager.SelectedRibbonTab == null)
            {
                selectedTabName = RibbonNames.GraphicsTabName;
            }
            else
            {
                // The selected tab is cast to FrameworkElement so that its Name can be read.
                selectedTabName = ((FrameworkElement)RibbonContextManager.SelectedRibbonTab).Name;
            }
            // The first visible container that owns the current tab keeps that tab selected.
            foreach (IRibbonContextContainer visibleContainer in _visibleContainers)
            {
                if (visibleContainer.TabName == selectedTabName)
                {
                    RibbonContextManager.SelectRibbonTab(selectedTabName);
                    if (!isSelectionSame)
                    {
                        RibbonContextManager.UpdateContent(_visibleContainers);
                    }
                    return _visibleContainers;
                }
            }
            // A tab name from the fixed default set stays selected even when no visible container
            // owns it; any other tab name is replaced by the manager's default for this selection.
            if (!IsDefaultSelectedTabName(selectedTabName))
            {
                selectedTabName = RibbonContextManager.GetDefaultRibbonContext(selection);
            }
            RibbonContextManager.SelectRibbonTab(selectedTabName);
            if (!isSelectionSame)
            {
                RibbonContextManager.UpdateContent(_visibleContainers);
            }
            return _visibleContainers;
        }

        private static bool IsDefaultSelectedTabName(string selectedTabName)
        {
            return selectedTabName == RibbonNames.GraphicsTabName || selectedTabName == RibbonNames.ScreenEditorSurfaceTabName || selectedTabName == RibbonNames.ScreenEditorSurfaceTabName || selectedTabName == RibbonNames.GlobalTreeTabName || selectedTabName == RibbonNames.InternalScreenEditSurfaceTabName || selectedTabName == RibbonNames.ScreenLayoutManagementTabName;
        }

        private void UpdateSelectedTypeCountByTypeDictionay(ICollection selection)
        {
            _selectedTypeCountByTypes.Clear();
            foreach (object selectedItem in selection)
            {
                int count;
                Type type = selectedItem.GetType();
                if (!_selectedTypeCountByTypes.ContainsKey(type))
                {
                    // Each type is counted only once, by a rescan of the whole selection.
                    count = selection.Cast<object>().Count(a => a.GetType() == type);
                    _selectedTypeCountByTypes.Add(type, count);
                }
            }
        }

        private bool IsSelectionSame(ICollection selection)
        {
            bool result = true;
            // Gives the distinct runtime types, each taken once in the order it first appears.
            IEnumerable<Type> collection = (from a in selection.Cast<object>()
                                            select a.GetType()).Distinct<Type>();
            if (!IsDifferentSelection(collection))
            {
                // Every type here is a stored key, because the type sequence matched the stored
                // keys.
                foreach (Type type in collection)
                {
                    int storedCount = _selectedTypeCountByTypes[type];
                    int currentCount = selection.Cast<object>().Count(a => a.GetType() == type);
                    // Only a count crossing between one and more than one makes the selection
                    // differ: stored 1 to now 3, or stored 3 to now 1, differ, while stored 2 to
                    // now 5 is still the same.
                    if (currentCount == 1 && storedCount > currentCount || storedCount == 1 && currentCount > storedCount)
                    {
                        result = false;
                        break;
                    }
                }
            }
            else
            {
                result = false;
            }
            if (selection.Count == 0 && _selectedTypeCountByTypes.Count == 0)
            {
                result = true;
            }
            return result;
        }

        private bool IsDifferentSelection(IEnumerable<Type> selection)
        {
            // The comparison is ordered, element by element, so the same types in a different
            // order count as a different selection.
            return !selection.SequenceEqual(_selectedTypeCountByTypes.Keys);
        }
    }
}
