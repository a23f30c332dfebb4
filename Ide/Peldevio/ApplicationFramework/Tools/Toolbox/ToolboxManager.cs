/*
 * Keeps the designer's toolbox items grouped by category name in a dictionary that is created and
 * filled on the first read of ToolboxItems. Filling reads the controls from the type list service,
 * sorts them and files each one under its group name. Adding, removing and listing go through
 * protected virtual methods, and the explicit IToolboxService and IToolboxManagerService members
 * forward to them, so overrides in derived classes also apply to calls made through either
 * interface. The selected item is kept in one field, and changing it raises the change event that
 * both interfaces expose.
 */
namespace Peldevio.ApplicationFramework.Tools.Toolbox
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using Core.Api.Service;
    using Peldevio.ApplicationFramework.Common.Toolbox;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Provides a basic toolbox manager.
    /// </summary>
    public class ToolboxManager : IToolboxManagerService, IToolboxService
    {
        #region IToolboxService

        #region Fields
        /// <summary>
        /// Keyed by category name with the dictionary's default comparer, which is case-sensitive,
        /// so "Basic" and "basic" would be two categories; each list keeps its items in the order
        /// they were added.
        /// </summary>
        private Dictionary<string, List<ToolboxItem>> toolboxItems;

        private ToolboxItem selectedToolboxItem;

        private EventHandler selectedToolboxItemChanged;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the toolbox items, grouped in categories.
        /// </summary>
        /// <value>The toolbox items.</value>
        public Dictionary<string, List<ToolboxItem>> ToolboxItems
        {
            get
            {
                if (this.toolboxItems == null)
                {
                    // The field is assigned before populating because PopulateControlBrowser calls
                    // AddToolboxItem, which reads ToolboxItems again; that inner read then returns
                    // this same dictionary instead of starting another population.
                    this.toolboxItems = new Dictionary<string, List<ToolboxItem>>();
                    // If population adds nothing (for example, the service lookup yields null),
                    // the dictionary stays empty and is not filled again, because the field is no
                    // longer null.
                    this.PopulateControlBrowser();
                }

                return this.toolboxItems;
            }
        }

        /// <summary>
        /// Gets or sets the selected toolbox item.
        /// </summary>
        /// <value>The selected toolbox item.</value>
        protected virtual ToolboxItem SelectedToolboxItem
        {
            get
            {
                return this.selectedToolboxItem;
            }

            set
            {
                // Setting the item that is already selected returns here, so no change event is
                // raised for it.
                if (this.selectedToolboxItem == value)
                {
                    return;
                }

                this.selectedToolboxItem = value;
                this.FireSelectedToolboxItemChanged();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds a toolbox item.
        /// </summary>
        /// <param name="toolboxItem">The toolbox item.</param>
        /// <param name="category">The category the toolbox item is added to.</param>
        protected virtual void AddToolboxItem(ToolboxItem toolboxItem, string category)
        {
            List<ToolboxItem> categoryContent;
            // A null category makes the dictionary lookup throw ArgumentNullException. An unknown
            // category gets a new empty list, so the first item of a group creates that group.
            if (!this.ToolboxItems.TryGetValue(category, out categoryContent))
            {
                categoryContent = new List<ToolboxItem>();
                this.ToolboxItems.Add(category, categoryContent);
            }

            // Duplicates are not checked, so adding the same item twice lists it twice in the
            // category.
            categoryContent.Add(toolboxItem);
        }

        /// <summary>
        /// Removes a toolbox item.
        /// </summary>
        /// <param name="toolboxItem">The toolbox item.</param>
        protected virtual void RemoveToolboxItem(ToolboxItem toolboxItem)
        {
            // Each category is searched in turn, and the loop stops after the first successful
            // removal. An item filed twice, or filed in two categories, loses only one entry per
            // call, and an item that is not found changes nothing.
            foreach (var category in this.ToolboxItems)
            {
                if (category.Value.Remove(toolboxItem))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Gets the toolbox items of a category.
        /// </summary>
        /// <param name="category">The category the toolbox items are in.</param>
        /// <returns>The toolbox items of the category.</returns>
        protected virtual ToolboxItemCollection GetToolboxItems(string category)
        {
            List<ToolboxItem> categoryContent;
            if (this.ToolboxItems.TryGetValue(category, out categoryContent))
            {
                // ToArray copies the list, so the returned collection does not change when items
                // are added or removed later.
                return new ToolboxItemCollection(categoryContent.ToArray());
            }

            // An unknown category yields an empty collection, not null.
            return new ToolboxItemCollection(new ToolboxItem[0]);
        }

        /// <summary>
        /// Gets all toolbox items.
        /// </summary>
        /// <returns>The toolbox items.</returns>
        protected virtual ToolboxItemCollection GetToolboxItems()
        {
            var toolboxItems = new List<ToolboxItem>();

            // The categories are merged one after another with no removal of duplicates, so an
            // item filed under two categories appears twice.
            foreach (var keyValuePair in this.ToolboxItems)
            {
                toolboxItems.AddRange(keyValuePair.Value);
            }

            return new ToolboxItemCollection(toolboxItems.ToArray());
        }

        /// <summary>
        /// Gets the selected toolbox item.
        /// </summary>
        /// <returns>The selected toolbox item.</returns>
        protected virtual ToolboxItem GetSelectedToolboxItem()
        {
            return this.SelectedToolboxItem;
        }

        /// <summary>
        /// Sets the selected toolbox item.
        /// </summary>
        /// <param name="toolboxItem">The selected toolbox item.</param>
        protected virtual void SetSelectedToolboxItem(ToolboxItem toolboxItem)
        {
            // The property setter is used so that its equality check and change notification also
            // apply here.
            this.SelectedToolboxItem = toolboxItem;
        }
        #endregion

        #region Events
        /// <summary>
        /// Occurs, when the selected toolbox item changes.
        /// </summary>
        protected virtual event EventHandler SelectedToolboxItemChanged
        {
            add
            {
                this.selectedToolboxItemChanged += value;
            }

            remove
            {
                this.selectedToolboxItemChanged -= value;
            }
        }

        /// <summary>
        /// Fires the SelectedToolboxItemChanged event.
        /// </summary>
        protected virtual void FireSelectedToolboxItemChanged()
        {
            // The null check covers the case of no subscribers, where invoking the delegate would
            // throw.
            if (this.selectedToolboxItemChanged != null)
            {
                this.selectedToolboxItemChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Internal use
        /// <summary>
        /// Populates the control browser.
        /// </summary>
        private void PopulateControlBrowser()
        {
            // A null result skips population entirely and leaves the toolbox empty.
            var typeListService = ServiceContainerCF.GetServiceSafe<ITypeListService>();
            if (typeListService == null)
            {
                return;
            }

            // Controls are ordered by Priority, then by lowercased group name, then by display
            // name. For example, two priority-1 controls in groups "Charts" and "basic" sort as
            // "basic" first, because "basic" comes before "charts". Each category's list follows
            // this order because items are added in it.
            var controlTypes = typeListService.GetControls().OrderBy(c => c.Metadata.Priority).ThenBy(c => c.GroupName.ToLower()).ThenBy(c => c.Metadata.DisplayName);

            // One resource manager, built from the IDE texts' base name and assembly, is shared by
            // every item created below.
            ResourceManager resourceManager = new ResourceManager(Resources.Texts.TextsIde.ResourceManager.BaseName, Assembly.GetAssembly(typeof(Resources.Texts.TextsIde)));
            foreach (IControlInfo controlType in controlTypes)
            {
                ControlToolboxItem item = new ControlToolboxItem(controlType, resourceManager);
                this.AddToolboxItem(item, controlType.GroupName);
            }

            // This runs only after every control from GetControls has been added, and only when
            // the service was found.
            typeListService.UpdateThirdPartyToolboxItems();
        }
        #endregion
        #endregion

        #region IToolboxService implementation
        void IToolboxService.AddCreator(ToolboxItemCreatorCallback creator, string format, IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        void IToolboxService.AddCreator(ToolboxItemCreatorCallback creator, string format)
        {
            throw new NotImplementedException();
        }

        void IToolboxService.AddLinkedToolboxItem(ToolboxItem toolboxItem, string category, IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        void IToolboxService.AddLinkedToolboxItem(ToolboxItem toolboxItem, IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Of the IToolboxService members, the ones that do work forward to the protected virtual
        /// methods: add with a category, remove without a category, the two GetToolboxItems
        /// overloads without a host, and SetSelectedToolboxItem.
        /// </summary>
        void IToolboxService.AddToolboxItem(ToolboxItem toolboxItem, string category)
        {
            this.AddToolboxItem(toolboxItem, category);
        }

        void IToolboxService.AddToolboxItem(ToolboxItem toolboxItem)
        {
            throw new NotImplementedException();
        }

        CategoryNameCollection IToolboxService.CategoryNames
        {
            get { throw new NotImplementedException(); }
        }

        ToolboxItem IToolboxService.DeserializeToolboxItem(object serializedObject, IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        ToolboxItem IToolboxService.DeserializeToolboxItem(object serializedObject)
        {
            throw new NotImplementedException();
        }

        ToolboxItem IToolboxService.GetSelectedToolboxItem(IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        ToolboxItem IToolboxService.GetSelectedToolboxItem()
        {
            throw new NotImplementedException();
        }

        ToolboxItemCollection IToolboxService.GetToolboxItems(string category, IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        ToolboxItemCollection IToolboxService.GetToolboxItems(string category)
        {
            return this.GetToolboxItems(category);
        }

        ToolboxItemCollection IToolboxService.GetToolboxItems(IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        ToolboxItemCollection IToolboxService.GetToolboxItems()
        {
            return this.GetToolboxItems();
        }

        bool IToolboxService.IsSupported(object serializedObject, System.Collections.ICollection filterAttributes)
        {
            throw new NotImplementedException();
        }

        bool IToolboxService.IsSupported(object serializedObject, IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        bool IToolboxService.IsToolboxItem(object serializedObject, IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        bool IToolboxService.IsToolboxItem(object serializedObject)
        {
            throw new NotImplementedException();
        }

        void IToolboxService.Refresh()
        {
            throw new NotImplementedException();
        }

        void IToolboxService.RemoveCreator(string format, IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        void IToolboxService.RemoveCreator(string format)
        {
            throw new NotImplementedException();
        }

        void IToolboxService.RemoveToolboxItem(ToolboxItem toolboxItem, string category)
        {
            throw new NotImplementedException();
        }

        void IToolboxService.RemoveToolboxItem(ToolboxItem toolboxItem)
        {
            this.RemoveToolboxItem(toolboxItem);
        }

        /// <summary> Gets or sets the category that currently is selected</summary>
        string IToolboxService.SelectedCategory
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        void IToolboxService.SelectedToolboxItemUsed()
        {
            throw new NotImplementedException();
        }

        object IToolboxService.SerializeToolboxItem(ToolboxItem toolboxItem)
        {
            throw new NotImplementedException();
        }

        bool IToolboxService.SetCursor()
        {
            throw new NotImplementedException();
        }

        void IToolboxService.SetSelectedToolboxItem(ToolboxItem toolboxItem)
        {
            this.SetSelectedToolboxItem(toolboxItem);
        }

        /// <inheritdoc/>
        ToolboxItem IToolboxManagerService.SelectedToolboxItem => this.SelectedToolboxItem;

        /// <summary>
        /// Forwards to the protected virtual event, so subscribers here are notified by
        /// FireSelectedToolboxItemChanged just like direct subscribers.
        /// </summary>
        event EventHandler IToolboxManagerService.SelectedToolboxItemChanged
        {
            add
            {
                this.SelectedToolboxItemChanged += value;
            }

            remove
            {
                this.SelectedToolboxItemChanged -= value;
            }
        }
        #endregion
    }
}
