using Core.Api.CrossReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using System;
using System.ComponentModel;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    /// <summary>
    /// Represents a BindingSourceDescription cross reference finder for components
    /// </summary>
    public abstract partial class BindingSourceDescriptionCrossReferenceFinder<T> : ActionCrossReferenceFinder<ITagActions>
        where T : BindingSourceDescription
    {
        /// <summary>
        /// Resolved in the constructor from the service container; the factory itself is created on
        /// first use.
        /// </summary>
        private readonly ILazy<IPropertyBinderFactory> propertyBinderFactory;

        /// <summary>
        /// Initializes an instance of the <see cref="BindingSourceDescriptionCrossReferenceFinder{T}"/> type
        /// </summary>
        /// <param name="referenceType">The reference type of the finder</param>
        protected BindingSourceDescriptionCrossReferenceFinder(CrossReferenceTypes referenceType)
            : this(referenceType, ServiceContainerCF.GetServiceLazy<IActionService>())
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="BindingSourceDescriptionCrossReferenceFinder{T}"/> type
        /// </summary>
        /// <param name="referenceType">The reference type of the finder</param>
        /// <param name="actionService">The action service instance</param>
        protected BindingSourceDescriptionCrossReferenceFinder(CrossReferenceTypes referenceType, ILazy<IActionService> actionService)
            : base(referenceType.ToString(), actionService)
        {
            this.propertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
        }

        /// <summary>
        /// Gets the bound item full name
        /// </summary>
        /// <param name="dependencyObject">The target object owning the <see cref="dependencyProperty"/></param>
        /// <param name="dependencyProperty">The property to get the databinding from</param>
        /// <param name="propertyBinder">A binder which can be used to retrieve data</param>
        /// <returns>A string which represents the currently bound data item</returns>
        protected virtual string GetBoundItemFullName(DependencyObject dependencyObject, DependencyProperty dependencyProperty, IPropertyBinderWpf propertyBinder)
        {
            return propertyBinder.GetBoundDataItemName(dependencyObject, dependencyProperty);
        }

        /// <summary>
        /// Gets a bool value which inidicates whether the finder supports Components
        /// </summary>
        public virtual bool SupportsComponents
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a bool value which inidicates whether the finder supports Actions
        /// </summary>
        public virtual bool SupportsActions
        {
            get { return true; }
        }

        /// <summary>
        /// Add a cross reference item to the <param name="storageContainer"></param> storage container
        /// </summary>
        /// <param name="storageContainer">The storage container to save the items to</param>
        /// <param name="target">The target to use as a target full name for the item being added</param>
        /// <param name="propertyName">The property name to add to the item</param>
        /// <param name="dataItemFullName">The full name to add to the item</param>
        protected abstract void AddCrossReferenceItem(ICrossReferenceContainerSignature storageContainer, object target, string propertyName, string dataItemFullName);

        /// <inheritdoc/>
        public override void FindReferences<TTarget, TSource>(
            ICrossReferenceContainerSignature storageContainer,
            object target,
            Action<TTarget, string, TSource> actionToPerform)
        {
            // Find references in actions
            if (this.SupportsActions)
            {
                // Action references are collected first, before bindings and components, whenever
                // the subclass allows actions.
                base.FindReferences(storageContainer, target, actionToPerform);
            }

            // Bindings on dependency objects are searched independently of the component search,
            // so an object that is both is searched twice.
            if (target is DependencyObject dependencyObject)
            {
                this.FindValueConnectionsInBindings(storageContainer, dependencyObject, actionToPerform);
            }

            // Find references in components
            if (this.SupportsComponents == true)
            {
                if (target is IComponent component)
                {
                    this.FindBindingsInComponents(storageContainer, component, actionToPerform);

                    FindRelationBetweenGlobalDataItemsAndDataItems(storageContainer, component);
                }
            }
        }

        /// <summary>
        /// Searches for all bindings contained in a component
        /// </summary>
        /// <typeparam name="T0">The type of the target received by the <param name="actionToPerform"></param></typeparam>
        /// <typeparam name="T1">The type of source received by the <param name="actionToPerform"></param></typeparam>
        /// <param name="storageContainer">The storage container to save the items to</param>
        /// <param name="component">The component to search for bindings for</param>
        /// <param name="actionToPerform">An action to perform for each reference.</param>
        private void FindBindingsInComponents<T0, T1>(ICrossReferenceContainerSignature storageContainer, IComponent component, Action<T0, string, T1> actionToPerform)
        {
            // Components without a property binder have no bindings to report.
            IPropertyBinder propertyBinder = this.propertyBinderFactory.Value.GetPropertyBinder(component);

            if (propertyBinder == null)
            {
                return;
            }

            var componentProperties = TypeDescriptor.GetProperties(component);

            foreach (PropertyDescriptor propertyDescriptor in componentProperties)
            {
                var propertyName = propertyDescriptor.Name;

                var boundDataItemName = propertyBinder.GetBoundDataItemName(component, propertyName);

                if (string.IsNullOrEmpty(boundDataItemName) == false)
                {
                    // Without an action each binding is stored; with one, the action receives the
                    // binding instead and nothing is stored.
                    if (actionToPerform == null)
                    {
                        this.AddCrossReferenceItem(storageContainer, component, propertyName, boundDataItemName);
                    }
                    else
                    {
                        // The cast throws if the binding object is not of the source type the
                        // caller asked for.
                        T1 typeValue = (T1)propertyBinder.GetBinding(component, propertyName);
                        actionToPerform((T0)(object)component, propertyName, typeValue);
                    }
                }

            }
        }

        /// <summary>
        /// Finds relation between <see cref="GlobalDataItem"/> and data items
        /// </summary>
        /// <param name="storageContainer">The storage container</param>
        /// <param name="component">The component</param>
        protected virtual void FindRelationBetweenGlobalDataItemsAndDataItems(ICrossReferenceContainerSignature storageContainer, IComponent component)
        {
            // Only global data items map sub items to data items; any other component is ignored.
            if (!(component is GlobalDataItem))
            {
                return;
            }

            var globalDataItem = (GlobalDataItem)component;
            IGlobalController controller = ((ITag)globalDataItem).Controller;

            foreach (var globalSubItem in globalDataItem.GlobalDataSubItems)
            {
                var currentSubItem = (GlobalDataSubItem)globalSubItem;

                foreach (var dataItemMap in currentSubItem.DataItemNames)
                {
                    // A map entry with key "Screen1" and value "Level" gives
                    // "GLOBALSCREENDATA.Screen1.Level".
                    string dataItemFullName = string.Format(@"GLOBALSCREENDATA.{0}.{1}", dataItemMap.Key, dataItemMap.Value);
                    // The controller is stored as the target and the global item's name as the
                    // property, so each mapping points from the controller to a screen data item.
                    this.AddCrossReferenceItem(storageContainer, controller, globalDataItem.Name,
                        dataItemFullName);
                }
            }
        }
    }
}
