using System;
using System.Collections;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;
using log4net;
using System.ComponentModel.Design;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Selection
{
    /// <summary>
    /// The SelectionService is the IDesigner mechanism for working
    /// with component selections within the designer.
    /// </summary>
    public class SelectionService : ISelectionService, IDisposable
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SelectionService));
        /// <summary>
        /// The array of selected objects.
        /// If the array exists, the first element always holds the primary selection.
        /// </summary>
        private ArrayList _selection;
        //Members to support holding state from MouseWheel or MouseMove events.
        private readonly IModifierKeysInfo _modifierKeysInfo;
        private readonly IMouseInfo _mouseInfo;

        /// <summary>
        /// Starts empty, so the primary selection is null and the count is zero until the first set
        /// call. The null checks always pass here; they create default key and mouse readers for
        /// callers that pass none.
        /// </summary>
        public SelectionService()
        {
            _selection = new ArrayList();
            if (_modifierKeysInfo == null)
            {
                _modifierKeysInfo = new ModifierKeysInfo();
            }
            if (_mouseInfo == null)
            {
                _mouseInfo = new MouseInfo();
            }
        }

        public SelectionService(IModifierKeysInfo modifierKeysInfo)
            : this()
        {
            // Runs after the parameterless constructor, so a passed reader replaces the default
            // one; passing null leaves the field null and CanSelectMultiple would then throw.
            _modifierKeysInfo = modifierKeysInfo;
        }

        public SelectionService(IModifierKeysInfo modifierKeysInfo, IMouseInfo mouseInfo)
            : this(modifierKeysInfo)
        {
            _mouseInfo = mouseInfo;
        }

        /// <summary>
        /// Allows a selection service to determine if a
        /// selection already exists.
        /// </summary>
        protected virtual object PrimarySelection
        {
            get
            {
                return _selection != null && _selection.Count > 0 ? _selection[0] : null;
            }
        }

        /// <summary>
        /// Allows a subclass to determine how many objects
        /// are currently selected.
        /// </summary>
        protected virtual int SelectionCount
        {
            get
            {
                return _selection.Count;
            }
        }

        /// <summary>
        /// Allows a subclass to retrieve a collection of selected objects.
        /// </summary>
        protected virtual ICollection GetSelectedComponents()
        {
            return _selection.ToArray();
        }

        private event EventHandler SelectionChanging;

        private void OnSelectionChanging(EventArgs e)
        {
            if (SelectionChanging != null)
            {
                SelectionChanging(this, e);
            }
        }

        private event EventHandler SelectionChanged;

        private void OnSelectionChanged(EventArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, e);
            }
        }

        /// <summary>
        /// Allows a subclass to determine if an object is selected.
        /// </summary>
        protected virtual bool GetComponentSelected(object component)
        {
            return _selection.Contains(component);
        }

        /// <summary>
        /// Allows a set selection of components to a new selection based on selectionType.
        /// </summary>
        protected virtual void SetSelectedComponents(ICollection components, SelectionTypes selectionType)
        {
            if (selectionType != SelectionTypes.Remove)
            {
                components = RemoveInvalidControls(components);
            }
            // An unchanged selection returns before SelectionChanging fires, so listeners see no
            // event pair for a no-op. The match is order-sensitive: the same items in another
            // order still count as a change.
            if (selectionType != SelectionTypes.Remove && CollectionSame(components))
            {
                return;
            }
            // A remove with nothing currently selected among the given items is a no-op and raises
            // no events.
            if (selectionType == SelectionTypes.Remove && !AnySelected(components))
            {
                return;
            }

            OnSelectionChanging(EventArgs.Empty);
            // Components whose first item is null are treated as empty, so a Replace with them
            // clears the selection.
            if (components == null || components.Count == 0 || IsPrimarySelectionAComponent(components) == null)
            {
                components = new ArrayList();
            }

            //Making a component primary that is not yet selected falls back to automatic selection.
            if (selectionType == SelectionTypes.Primary
             && !_selection.Contains(IsPrimarySelectionAComponent(components)))
            {
                selectionType = SelectionTypes.Auto;
            }

            if (selectionType == SelectionTypes.Auto)
            {
                if (CanSelectMultiple())
                {
                    selectionType = SelectionTypes.Toggle;
                }
                else
                {
                    selectionType = SelectionTypes.Replace;
                }
            }

            if (selectionType == SelectionTypes.Replace)
            {
                // A fresh list is built so later changes to the caller's collection never alter
                // the selection.
                _selection = new ArrayList(components);
            }
            else
            {
                // add/remove/toggle individual components.
                IEnumerator selectedComps = components.GetEnumerator();
                while (selectedComps.MoveNext())
                {
                    object comp = selectedComps.Current;
                    // Null entries are skipped, so they never enter the selection.
                    if (comp == null)
                        continue;

                    if (selectionType == SelectionTypes.Primary)
                    {
                        AddComponentPrimary(comp);
                    }
                    else if (selectionType == SelectionTypes.Remove)
                    {
                        RemoveComponent(comp);
                    }
                    else if (selectionType == SelectionTypes.Add)
                    {
                        AddComponent(comp);
                    }
                    else if (selectionType == SelectionTypes.Toggle)
                    {
                        ToggleComponent(comp);
                    }
                    else
                    {
                        logger.WarnFormat("I think somebody added a new {0} flag and screwed us over!", selectionType.ToString());
                    }
                }
            }
            OnSelectionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Replaces the selection with the given components.
        /// </summary>
        protected virtual void SetSelectedComponents(ICollection components)
        {
            SetSelectedComponents(components, SelectionTypes.Replace);
        }

        /// <summary>
        /// True if we should support selecting multiple objects
        /// simultaneously. False ot limit selection to one object at a time.
        /// </summary>
        /// <returns>True if IsCtrlKeyDown is true or ShifKeyDown is true or Mouse.LeftButton is pressed</returns>
        private bool CanSelectMultiple()
        {
            // A held left button counts as multi-select, so dragging across items toggles them
            // instead of replacing the selection.
            return (_modifierKeysInfo.CtrlKeyDown || _modifierKeysInfo.ShiftKeyDown) || _mouseInfo.LeftButton == System.Windows.Input.MouseButtonState.Pressed;
        }

        /// <summary>
        /// Returns a collection of all components in "components" that are sited
        /// and selectable, and IComponents.
        /// </summary>
        private ICollection RemoveInvalidControls(ICollection components)
        {
            // Null passes through so the later null checks still see it; every other input yields
            // a new list.
            if (components == null)
            {
                return null;
            }
            var validComponents = new ArrayList();
            foreach (var component in components)
            {
                //We might have mixed controls and components- skip all components,
                //as they can never be locked or hidden
                var controlAsComponent = component as System.Windows.UIElement;
                // Only UIElements can be locked or hidden; other objects always pass. For example,
                // a locked button and a plain component yield just the component.
                if ((controlAsComponent == null) || !(Peldevio.ApplicationFramework.Controls.Screen.Design.EditorProperties.GetIsLocked(controlAsComponent)
                    || Peldevio.ApplicationFramework.Controls.Screen.Design.EditorProperties.GetIsHidden(controlAsComponent)))
                {
                    validComponents.Add(component);
                }
            }
            return validComponents;
        }

        /// <summary>
        /// Returns the first element, or null when the collection is empty; despite the name it
        /// does no type check.
        /// </summary>
        private object IsPrimarySelectionAComponent(ICollection components)
        {
            System.Collections.IEnumerator e = components.GetEnumerator();
            return e.MoveNext() ? e.Current : null;
        }

        /// <summary>
        /// Adds this component to the front of the selection.
        /// </summary>
        private void AddComponentPrimary(object component)
        {
            // Removing first keeps each item at most once; an item not yet selected is simply
            // inserted at the front.
            _selection.Remove(component);
            _selection.Insert(0, component);
        }

        private void AddComponentNormal(object component)
        {
            // A lone selected IScreen is dropped so that picking something on the screen selects
            // only that item instead of the screen plus the item.
            if (_selection.Count == 1 && _selection[0] is IScreen) //Selecting something when a screen is selected, just select the 1 thing
            {
                _selection.Clear();
            }

            _selection.Add(component);
        }

        private void AddComponent(object component)
        {
            // Adding an item already selected makes it primary instead of duplicating it.
            if (_selection.Contains(component))
            {
                AddComponentPrimary(component);
            }
            else
            {
                AddComponentNormal(component);
            }
        }

        private void RemoveComponent(object component)
        {
            if (_selection.Contains(component))
            {
                _selection.Remove(component);
            }
        }

        private void ToggleComponent(object component)
        {
            if (_selection.Contains(component))
            {
                _selection.Remove(component);
            }
            else
            {
                AddComponentNormal(component);
            }
        }


        //Check if any of the given components is currently selected.
        private bool AnySelected(ICollection components)
        {
            if (components == null)
            {
                return false;
            }
            foreach (var component in components)
            {
                if (_selection.Contains(component))
                {
                    return true;
                }
            }
            return false;
        }
        //Check if the two collections are the same. If the contents or the order is different, they aren't same
        private bool CollectionSame(ICollection components)
        {
            if (components == null)
            {
                return false;
            }
            // Lists of different lengths differ, so an empty input equals only an empty selection.
            if (_selection.Count != components.Count)// If they are of not the same size, then they are not same
            {
                return false;
            }
            bool isSame = true;// We will assume that they are same. 
            int index = 0;
            foreach (var component in components)
            {
                // Compares by reference and position: for a selection A,B an input B,A is not the
                // same.
                if (_selection[index++] != component)//If the contents are different, the collection is different
                {
                    isSame = false;
                    break;
                }
            }

            return isSame;
        }


        void ISelectionService.SetSelectedComponents(ICollection components)
        {
            SetSelectedComponents(components);
        }


        void ISelectionService.SetSelectedComponents(ICollection components, SelectionTypes selectionType)
        {
            SetSelectedComponents(components, selectionType);
        }

        object ISelectionService.PrimarySelection
        {
            get
            {
                return PrimarySelection;
            }
        }

        int ISelectionService.SelectionCount
        {
            get
            {
                return SelectionCount;
            }
        }

        event EventHandler ISelectionService.SelectionChanged
        {
            add
            {
                SelectionChanged += value;
            }
            remove
            {
                SelectionChanged -= value;
            }
        }

        event EventHandler ISelectionService.SelectionChanging
        {
            add
            {
                SelectionChanging += value;
            }
            remove
            {
                SelectionChanging -= value;
            }
        }

        bool ISelectionService.GetComponentSelected(object component)
        {
            return GetComponentSelected(component);
        }

        ICollection ISelectionService.GetSelectedComponents()
        {
            return GetSelectedComponents();
        }

        /// <summary>
        /// Dispose the SelectionService.
        /// </summary>
        public void Dispose()
        {
            // Unregisters this service from the global selection service; this assumes the
            // container returns a non-null instance.
            IGlobalSelectionService globalSelectionService = ServiceContainerCF.GetService<IGlobalSelectionService>();
            globalSelectionService.Deactivate(this);
        }
    }
}
