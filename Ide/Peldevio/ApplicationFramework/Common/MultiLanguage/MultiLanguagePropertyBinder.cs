using System;
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Data;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Api.Service;
using System.Windows.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Core.Api.ComponentModel;
using Core.Utilities.Assertion;
using System.Linq;
using System.Collections;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Attributes;
using System.Text.RegularExpressions;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Binding = System.Windows.Data.Binding;

namespace Peldevio.ApplicationFramework.Common.MultiLanguage
{
    /// <summary>
    /// Provides functionality to bind or reset properties to a TextID.
    /// </summary>
    public class MultiLanguagePropertyBinder : IMultiLanguagePropertyBinder
    {
        #region Fields

        private const string _propertyCurrentValue = "CurrentValue";
        private const string _propertyReferenceValue = "ReferenceValue";

        /// <summary>
        /// The MultiLanguage service. Is used for creation and adding of new MultiLanguage resource items to the repository.
        /// </summary>
        private readonly IMultiLanguageServiceCF _multiLanguageService;

        /// <summary>
        /// The global selection service.
        /// </summary>
        private readonly IGlobalSelectionService _globalSelectionService;

        /// <summary>
        /// The text ID service
        /// </summary>
        private readonly ITextIdService _textIdService;
        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiLanguagePropertyBinder"/> class.
        /// </summary>
        public MultiLanguagePropertyBinder() : this(ServiceContainerCF.GetService<IMultiLanguageServiceCF>(), ServiceContainerCF.GetService<ITextIdService>(), ServiceContainerCF.GetService<IGlobalSelectionService>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiLanguagePropertyBinder"/> class. For unit testing only.
        /// </summary>
        /// <param name="multiLanguageService">The multi language service.</param>
        /// <param name="textIDService">The text id service.</param>
        /// <param name="globalSelectionService">The global selection service.</param>
        public MultiLanguagePropertyBinder(IMultiLanguageServiceCF multiLanguageService, ITextIdService textIDService, IGlobalSelectionService globalSelectionService)
        {
            Assert.IsNotNull(multiLanguageService);
            _multiLanguageService = multiLanguageService;

            Assert.IsNotNull(textIDService);
            Assert.IsNotNull(globalSelectionService);
            _globalSelectionService = globalSelectionService;
            _textIdService = textIDService;
        }

        #endregion
        #region Methods from MultiLanguagePropertyBinder

        internal PropertyDescriptorCollection GetPropertiesForBinding(object instance)
        {
            // Only localizable properties are candidates for binding. The cached descriptors are
            // filtered on every call.
            IEnumerable<PropertyDescriptor> propertyDescriptors = TypeDescriptorCache.GetProperties(instance.GetType()).Cast<PropertyDescriptor>();

            return new PropertyDescriptorCollection(propertyDescriptors.Where(pd => pd.IsLocalizable).ToArray());
        }

        private bool IsPropertyLocalizable(DependencyObject target, DependencyProperty dependencyProperty)
        {
            // A null descriptor means the property is not registered for this type, and it counts
            // as not localizable.
            DependencyPropertyDescriptor dependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(dependencyProperty, target.GetType());
            return dependencyPropertyDescriptor != null && dependencyPropertyDescriptor.IsLocalizable;
        }

        /// <summary>
        /// Registers the properties for all recursively discovered bindable controls as multi language resources. The binding can be done with the <see cref="Binding"/> overloads.
        /// </summary>
        /// <param name="target">The target from which the properties will be bound.</param>
        /// <param name="propertyPath">The propertyPath will be prefixed to the generated propertyName in addition to the added index (optional).</param>
        /// <param name="clearExistingBindings">Existing bindings will be removed first.</param>
        public virtual void Bind(object target, string propertyPath = null, bool clearExistingBindings = false)
        {
            // A null target is ignored, which also ends the recursion on null list entries.
            if (target == null)
            {
                return;
            }

            // List properties are handled before the flat properties, so nested elements get their
            // resources first.
            var propertyDescriptorCollection = GetPropertiesForBinding(target);
            this.CheckForLists(target, propertyDescriptorCollection, propertyPath);

            foreach (PropertyDescriptor propertyDescriptor in propertyDescriptorCollection)
            {
                this.BindProperty(target, propertyDescriptor.Name, propertyDescriptor.GetValue(target), propertyPath, clearExistingBindings);
            }
            // Runs after binding, so items for properties that were just bound survive. Only stale
            // ones are removed.
            this.ResetObsoleteMultiLanguageBindings(target, propertyDescriptorCollection, propertyPath);
        }

        private void CheckForLists(object component, PropertyDescriptorCollection properties, string propertyPath = null)
        {
            foreach (PropertyDescriptor propertyDescriptor in properties)
            {
                if (!typeof(IList).IsAssignableFrom(propertyDescriptor.PropertyType))
                {
                    // Not an IList:
                    continue;
                }

                // An IList:
                if (!(propertyDescriptor.GetValue(component) is IList values))
                {
                    continue;
                }

                for (int index = 0; index < values.Count; index++)
                {
                    string designerName;
                    // The first level has no path yet. Deeper levels prefix the outer path so that
                    // names stay unique.
                    if (string.IsNullOrWhiteSpace(propertyPath)) // On first hierarchy level the property path is not defined yet
                    {
                        designerName = string.Format(LanguageText.WidgetIndexDesignerName, propertyDescriptor.Name, index);
                    }
                    else
                    {
                        designerName = string.Format(LanguageText.IndexOfCollectionOfOuterObject, propertyPath, propertyDescriptor.Name, index);
                    }

                    // Nested elements always rebind with clearing, so stale bindings from a
                    // reordered list are replaced.
                    this.Bind(values[index], designerName, true);// remove existing bindings first
                }
            }
        }

        #endregion
        #region Methods from IMultiLanguagePropertyBinder

        /// <summary>
        /// Registers a target to an existing multi language resource item.
        /// </summary>
        /// <param name="target">The target for which the binding is created.</param>
        /// <param name="resourceItem">The resource item.</param>
        public virtual void Bind(DependencyObject target, IDesignerResourceItem resourceItem)
        {
            var dependencyProperty = this.FindDependencyProperty(target, resourceItem.PropertyName);
            this.Bind(target, dependencyProperty, resourceItem);
        }

        /// <summary>
        /// Binds to indexed resource items. The first item is accessible by an indexer of zero.
        /// </summary>
        /// <param name="target">The target for which the binding is created.</param>
        /// <param name="dependencyProperty">The target's dependency property.</param>
        /// <param name="resourceItems">The resource items to bind to (zero or more).</param>
        internal virtual void Bind(DependencyObject target, DependencyProperty dependencyProperty, params IDesignerResourceItem[] resourceItems)
        {
            var multiBinding = CreateMultiBinding(resourceItems);
            BindingOperations.SetBinding(target, dependencyProperty, multiBinding);
        }

        /// <summary>
        /// Binds the target's dependency property to a single resource item.
        /// </summary>
        /// <param name="target">The target for which the binding is created.</param>
        /// <param name="dependencyProperty">The target's dependency property.</param>
        /// <param name="resourceItem">The resource item to bind to.</param>
        /// <param name="currentValue">The value used as fallback value (optional).</param>
        internal virtual void Bind(DependencyObject target, DependencyProperty dependencyProperty, IDesignerResourceItem resourceItem, object currentValue = null)
        {
            Binding binding = this.CreateBinding(resourceItem, currentValue);
            BindingOperations.SetBinding(target, dependencyProperty, binding);
        }

        /// <summary>
        /// Registers the TextIDs for localization and MultiLanguage. The source property binding to the actual text must be done separately. This is used for MultiLanguage resources to access the TextIDs of a control.
        /// </summary>
        /// <param name="target">The target for which the binding is created.</param>
        /// <param name="propertyName">The name of the property that gets localized.</param>
        /// <param name="textID">The appropriate text ID (to be taken from the repository).</param>
        public virtual void BindToTextID(object target, string propertyName, uint textID)
        {
            string designerName = target.GetDesignerName();
            string variableName = target.GetVariableName();
            // A null result means the service did not switch to the text ID. Nothing is rebound
            // and the old binding remains.
            ITextIDDesignerResourceItem binding = this._textIdService.ChangeToTextID(textID, designerName, variableName, propertyName);
            if (binding == null)
            {
                return;
            }

            // Targets that are neither a WPF object nor a Windows Forms bindable component are
            // ignored without error.
            switch (target)
            {
                case DependencyObject dependencyObject:
                    this.BindToTextID(dependencyObject, propertyName, binding);
                    break;
                case IBindableComponent bindableComponent:
                    this.BindToTextID(bindableComponent, propertyName, binding);
                    break;
            }
        }

        private void BindToTextID(DependencyObject target, string propertyName, ITextIDDesignerResourceItem textIdDesignerResourceItem)
        {
            DependencyProperty dependencyProperty = this.FindDependencyProperty(target, propertyName);
            if (dependencyProperty == null)
            {
                this.BindToTextIDForIndexedProperty(target, propertyName, textIdDesignerResourceItem);
            }
            else
            {
                //try to read the currentvalue from property binding
                Binding binding = BindingOperations.GetBinding(target, dependencyProperty);
                object currentValue = this.GetCurrentValue(binding);
                // The old binding is cleared before the new one is set, so the property is never
                // bound to two sources.
                BindingOperations.ClearBinding(target, dependencyProperty);
                this.Bind(target, dependencyProperty, textIdDesignerResourceItem, currentValue);
            }
        }

        private void BindToTextIDForIndexedProperty(DependencyObject target, string propertyName, ITextIDDesignerResourceItem textIdDesignerResourceItem)
        {
            int index = 0;
            // The index is filled in only when the name carries an indexer; otherwise it stays 0.
            DependencyProperty dependencyProperty = this.FindIndexedDependencyProperty(target, propertyName, ref index);
            if (dependencyProperty == null)
            {
                return;
            }

            MultiBinding multiBinding = BindingOperations.GetMultiBinding(target, dependencyProperty);
            if (multiBinding == null)
            {
                return;
            }

            // The existing multi binding is in use, so the swap happens on a clone that then
            // replaces it.
            var newMultiBinding = this.CloneMultiBinding(multiBinding);
            // A multi binding without children has nothing to switch, so it is left as is.
            if (newMultiBinding.Bindings.Count < 1)
            {
                return;
            }

            // The index comes from the property name, for example 1 for a name ending in "[1]".
            // The old child's value is read first so it can survive as the new binding's fallback.
            object currentValue = this.GetCurrentValue((Binding)newMultiBinding.Bindings[index]);
            // Removing and then inserting at the same index keeps the other children, and the
            // texts they feed, in their original order.
            newMultiBinding.Bindings.RemoveAt(index);
            newMultiBinding.Bindings.Insert(index, this.CreateBinding(textIdDesignerResourceItem, currentValue));
            BindingOperations.SetBinding(target, dependencyProperty, newMultiBinding);
        }

        private void BindToTextID(IBindableComponent target, string propertyName, ITextIDDesignerResourceItem textIdDesignerResourceItem)
        {
            DesignTimeBinding currentValue = null;

            //read the existing binding of the property
            currentValue = (DesignTimeBinding)target.DataBindings[propertyName];

            if (currentValue != null)
            {
                // The old design-time binding is disposed and removed before a new one is added. A
                // collection of bindings rejects a second binding for the same property.
                ((IDisposable)currentValue).Dispose();

                //delete the old bindings from collection with all properties
                target.DataBindings.Remove(currentValue);
            }

            //create new DesignTimeBinding and added it to collection with all properties
            DesignTimeBinding binding = new DesignTimeBinding(propertyName, textIdDesignerResourceItem, PropertyPathHelper.ConverterResourceItemToString, true)
            {
                ControlUpdateMode = ControlUpdateMode.OnPropertyChanged,
                DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged
            };
            target.DataBindings.Add(binding);
        }

        /// <summary>
        /// Resets the TextID registration of a property back to a multi language resource item.
        /// </summary>
        /// <param name="target">The target for which the binding is reset.</param>
        /// <param name="propertyName">The name of the property.</param>
        public virtual void ResetTextIDBinding(object target, string propertyName)
        {
            switch (target)
            {
                case DependencyObject dependencyObject:
                    this.ResetTextIDBinding(dependencyObject, propertyName);
                    break;
                case IBindableComponent bindableComponent:
                    this.ResetTextIDBinding(bindableComponent, propertyName);
                    break;
            }
        }

        private void ResetTextIDBinding(DependencyObject target, string propertyName)
        {
            DependencyProperty dependencyProperty = this.FindDependencyProperty(target, propertyName);
            if (dependencyProperty == null)
            {
                this.ResetIndexBindingOnMultilanguageTextConverter(target, propertyName);
                return;
            }

            string designerName = target.GetDesignerName();
            string variableName = target.GetVariableName();
            // A bound property without a fallback passes an empty string to the text ID service
            // instead of null.
            object currentValue = BindingOperations.GetBinding(target, dependencyProperty)?.FallbackValue ?? string.Empty;

            // A null result means the service did not revert the property; the existing text ID
            // binding then stays in place.
            IDesignerResourceItem resourceItem = this._textIdService.ChangeFromTextID(designerName, variableName, propertyName, currentValue);
            if (resourceItem == null)
            {
                return;
            }

            BindingOperations.ClearBinding(target, dependencyProperty);
            this.Bind(target, dependencyProperty, resourceItem);
        }

        private void ResetTextIDBinding(IBindableComponent target, string propertyName)
        {
            DesignTimeBinding currentValue = (DesignTimeBinding)target.DataBindings[propertyName];

            if (currentValue != null)
            {
                ((IDisposable)currentValue).Dispose();

                //delete the old bindings from collection with all properties
                target.DataBindings.Remove(currentValue);
            }

            string designerName = target.GetDesignerName();
            string variableName = target.GetVariableName();
            // Windows Forms targets hand the service an empty string, because no fallback value is
            // read from them.
            IDesignerResourceItem resourceItem = this._textIdService.ChangeFromTextID(designerName, variableName, propertyName, string.Empty);
            if (resourceItem == null)
            {
                return;
            }

            //create new DesignTimeBinding and added it to collection with all properties
            DesignTimeBinding binding = new DesignTimeBinding(propertyName, resourceItem, PropertyPathHelper.ConverterResourceItemToString, true)
            {
                ControlUpdateMode = ControlUpdateMode.OnPropertyChanged,
                DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged
            };
            target.DataBindings.Add(binding);
        }

        /// <summary>
        /// Resets the TextID registration for localization and MultiLanguage in index bindings.
        /// </summary>
        /// <param name="target">The target for which the binding is reset.</param>
        /// <param name="propertyName">The name of the property.</param>
        private void ResetIndexBindingOnMultilanguageTextConverter(DependencyObject target, string propertyName)
        {
            int index = 0;
            DependencyProperty dependencyProperty = this.FindIndexedDependencyProperty(target, propertyName, ref index);
            if (dependencyProperty == null)
            {
                return;
            }

            MultiBinding multiBinding = BindingOperations.GetMultiBinding(target, dependencyProperty);

            if (multiBinding == null)
            {
                return;
            }

            MultiBinding newMultiBinding = this.CloneMultiBinding(multiBinding);
            if (newMultiBinding.Bindings.Count < 1)
            {
                return;
            }

            // The old child's fallback value is kept so the reverted resource item can start from
            // the text that was shown.
            object currentValue = newMultiBinding.Bindings[index].FallbackValue;
            newMultiBinding.Bindings.RemoveAt(index);

            string designerName = target.GetDesignerName();
            string variableName = target.GetVariableName();
            IDesignerResourceItem resourceItem = this._textIdService.ChangeFromTextID(designerName, variableName, propertyName, currentValue);
            if (resourceItem == null)
            {
                return;
            }

            // No current value is passed, so the new child falls back to the resource item's
            // reference value.
            newMultiBinding.Bindings.Insert(index, this.CreateBinding(resourceItem));
            BindingOperations.SetBinding(target, dependencyProperty, newMultiBinding);
        }

        /// <summary>
        /// Gets the dependency property of an indexed property name and the index contained in it.
        /// </summary>
        /// <param name="target">The target that holds the property.</param>
        /// <param name="propertyName">The indexed name of the property.</param>
        /// <param name="index">The index found in the property name.</param>
        /// <returns>The dependency property, or null if none is found.</returns>
        private DependencyProperty FindIndexedDependencyProperty(DependencyObject target, string propertyName, ref int index)
        {
            // Both patterns must match: the first gives the bare property name to resolve, and
            // group 1 of the second gives the index.
            var match = Regex.Match(propertyName, ElementHelper.RegExFirstChar);
            if (!match.Success)
            {
                return null;
            }

            var indexMatch = Regex.Match(propertyName, ElementHelper.RegExIndex);
            if (!indexMatch.Success)
            {
                return null;
            }

            // The indexer is converted to an int here, so the index pattern has to capture digits
            // only.
            index = Convert.ToInt32(indexMatch.Groups[1].Value);
            return this.FindDependencyProperty(target, match.Value);
        }

        private void BindProperty(object target, string propertyName, object valueToBind, string propertyPath = null, bool clearExistingBindings = false)
        {
            if (!this.IsBindableTarget(target))
            {
                return;
            }

            if (target is DependencyObject dependencyObject)
            {
                this.Bind(dependencyObject, propertyName, valueToBind, propertyPath, clearExistingBindings);
                return;
            }

            if (target is IBindableComponent bindableComponent)
            {
                this.Bind(bindableComponent, propertyName, valueToBind, propertyPath);
            }
        }

        private object GetCurrentValue(Binding binding)
        {
            if (binding == null)
            {
                return null;
            }

            // A resource item's reference value takes precedence over the binding's own fallback
            // value. This keeps the original text when the property is switched to a text ID.
            return this.GetReferenceValue(binding.Source as IDesignerResourceItem) ?? binding.FallbackValue;
        }

        private object GetReferenceValue(IDesignerResourceItem resourceItem)
        {
            // Text ID items never contribute a reference value, so only the stored fallback
            // remains for them.
            if (resourceItem == null || resourceItem is ITextIDDesignerResourceItem)
            {
                return null;
            }

            // The reference value is read by reflection, so item types without a public
            // "ReferenceValue" property simply yield null.
            PropertyInfo propertyInfo = resourceItem.GetType().GetProperty(_propertyReferenceValue);
            if (propertyInfo == null)
            {
                return null;
            }
            return propertyInfo.GetValue(resourceItem, null);
        }

        private object GetMultiLanguageParent(object instance)
        {
            IParentContainer parentContainer = instance as IParentContainer;
            // Walks up until an object has no parent or does not implement IParentContainer. A
            // top-level object returns itself.
            while (parentContainer != null && parentContainer.Parent != null)
            {
                instance = parentContainer.Parent;
                parentContainer = instance as IParentContainer;
            }
            return instance;
        }

        internal IDesignerResourceItem GetOrAddResourceItem(object target, string propertyName, int index, object valueToBind, string propertyPath = null)
        {
            // For example, property "Texts" with index 2 gives the name "Texts[2]". Only string
            // values are passed on; any other type arrives as null.
            string indexedPropertyName = $"{propertyName}[{index}]";
            return this.GetOrAddResourceItem(target, indexedPropertyName, valueToBind as string, propertyPath);
        }

        private bool IsPropertyBound(DependencyObject target, DependencyProperty dependencyProperty)
        {
            return BindingOperations.IsDataBound(target, dependencyProperty);
        }

        private bool IsPropertyBound(IBindableComponent target, string propertyName)
        {
            return target.DataBindings[propertyName] != null;
        }

        private MultiBinding CreateMultiBinding(params IDesignerResourceItem[] resourceItems)
        {
            MultiBinding multiBinding = new MultiBinding();
            multiBinding.Mode = BindingMode.TwoWay;
            // Each child binding supplies one indexed text, and the converter combines them into
            // the list property's value.
            multiBinding.Converter = new MultiTextConverter();

            foreach (IDesignerResourceItem resourceItem in resourceItems)
            {
                multiBinding.Bindings.Add(this.CreateBindingToResourceItem(resourceItem));
            }
            return multiBinding;
        }

        private Binding CreateResourceBinding(FrameworkElement target, DependencyProperty dependencyProperty, object valueToBind, string propertyPath = null)
        {
            IDesignerResourceItem resourceItem = this.GetOrAddResourceItem(target, dependencyProperty.Name, valueToBind, propertyPath);
            if (resourceItem == null)
            {
                return null;
            }
            return this.CreateBinding(resourceItem);
        }

        private System.Windows.Forms.Binding CreateResourceBinding(IBindableComponent target, string propertyName, object valueToBind, string propertyPath = null)
        {
            IDesignerResourceItem resourceItem = this.GetOrAddResourceItem(target, propertyName, valueToBind, propertyPath);
            if (resourceItem == null)
            {
                return null;
            }

            // The item is marked active even when the property is already bound, and the new
            // binding is then not added.
            resourceItem.IsActive = true;
            return new DesignTimeBinding(propertyName, resourceItem, PropertyPathHelper.ConverterResourceItemToString, false)
            {
                DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged,
                ControlUpdateMode = ControlUpdateMode.OnPropertyChanged
            };
        }

        /// <summary>
        /// Creates a binding to the resource item and marks the resource item as active.
        /// </summary>
        /// <param name="resourceItem">The resource item.</param>
        /// <param name="currentValue">The value used as fallback value (optional).</param>
        /// <returns>The created binding.</returns>
        internal Binding CreateBinding(IDesignerResourceItem resourceItem, object currentValue = null)
        {
            if (resourceItem != null)
            {
                resourceItem.IsActive = true;
            }
            return this.CreateBindingToResourceItem(resourceItem, currentValue);
        }

        private Binding CreateBindingToResourceItem(IDesignerResourceItem resourceItem, object currentValue = null)
        {
            Binding binding = new Binding
            {
                Path = new PropertyPath(_propertyCurrentValue),
                Source = resourceItem,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            // An explicit current value wins. Otherwise the reference value is shown while the
            // resource cannot supply text.
            binding.FallbackValue = currentValue ?? this.GetReferenceValue(resourceItem);
            return binding;
        }

        private IDesignerResourceItem GetOrAddResourceItem(object target, string propertyName, object valueToBind, string propertyPath = null)
        {
            object multiLanguageTarget = target;
            // The parent is used only when a path is given, that is, for objects reached through a
            // list. Top-level objects keep their own names.
            if (!string.IsNullOrWhiteSpace(propertyPath))
            {
                multiLanguageTarget = this.GetMultiLanguageParent(target);
            }

            string designerName = multiLanguageTarget.GetDesignerName();
            string variableName = multiLanguageTarget.GetVariableName();

            if (!string.IsNullOrWhiteSpace(propertyPath))
            {
                // For example, path "Items[0]" and property "Text" give "Items[0].Text". Together
                // with the parent's names, this keeps entries of different list elements apart.
                propertyName = $"{propertyPath}.{propertyName}";
            }

            // This is called for existing resources as well. The service either returns the
            // existing item or adds a new one with the given value.
            return this._multiLanguageService.AddResourceItem(designerName, variableName, propertyName, valueToBind);
        }

        /// <summary>
        /// Registers the dependency property of a control as multi language resource and binds it.
        /// </summary>
        /// <param name="target">The target for which the binding is created.</param>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <param name="valueToBind">The value to bind.</param>
        /// <param name="propertyPath">The property path.</param>
        internal virtual void Bind(FrameworkElement target, DependencyProperty dependencyProperty, object valueToBind, string propertyPath = null)
        {
            var resourceBinding = this.CreateResourceBinding(target, dependencyProperty, valueToBind, propertyPath);
            if (resourceBinding == null)
            {
                return;
            }
            BindingOperations.SetBinding(target, dependencyProperty, resourceBinding);
        }

        /// <summary>
        /// Creates a proper multi language binding and registers it.
        /// </summary>
        /// <param name="target">The target for which the binding is created.</param>
        /// <param name="propertyName">The name of the property for which the resource item is created.</param>
        /// <param name="valueToBind">The value to bind.</param>
        /// <param name="propertyPath">The property path.</param>
        /// <param name="clearExistingBindings">If existing bindings will be removed first. (default: false</param>
        internal virtual void Bind(DependencyObject target, string propertyName, object valueToBind, string propertyPath = null, bool clearExistingBindings = false)
        {
            DependencyProperty dependencyProperty = this.FindDependencyProperty(target, propertyName);
            if (dependencyProperty == null)
            {
                return;
            }

            // List-typed properties get one resource per element and a multi binding instead of a
            // single binding.
            if (typeof(IList).IsAssignableFrom(dependencyProperty.PropertyType))
            {
                this.BindIndexProperties(target, dependencyProperty, valueToBind, propertyPath, clearExistingBindings);
                return;
            }

            // Resource creation is always performed:
            var resourceItem = this.GetOrAddResourceItem(target, propertyName, valueToBind, propertyPath);

            if (resourceItem == null)
            {
                return;
            }

            // An existing binding, dynamic or resource based, is left in place rather than
            // overwritten.
            if (this.IsPropertyBound(target, dependencyProperty))
            {
                // there is already a binding on the property. We don't need to overwrite it
                return;
            }

            this.Bind(target, dependencyProperty, resourceItem);
        }

        /// <summary>
        /// Binds an indexed property.
        /// </summary>
        /// <param name="target">The target for which the binding is created.</param>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <param name="valueToBind">The value to bind.</param>
        /// <param name="propertyPath">The property path.</param>
        /// <param name="clearExistingBindings">if set to <c>true</c> existing bindings will be removed first.</param>
        internal virtual void BindIndexProperties(
            DependencyObject target,
            DependencyProperty dependencyProperty,
            object valueToBind,
            string propertyPath = null,
            bool clearExistingBindings = false)
        {
            // Only consecutive indices starting at 0 are removed. The first missing index stops
            // the loop, so items after a gap stay.
            if (clearExistingBindings)
            {
                // Unbind previous entries (only those, that are known):
                int index = 0;
                IDesignerResourceItem resourceItem = this.FindIndexedResourceItem(target, dependencyProperty.Name, index);

                while (resourceItem != null)
                {
                    this.RemoveResourceItem(resourceItem);

                    index++;
                    resourceItem = this.FindIndexedResourceItem(target, dependencyProperty.Name, index);
                }
            }

            IList valueCollection = target.GetValue(dependencyProperty) as IList;
            List<IDesignerResourceItem> validResourceItems = new List<IDesignerResourceItem>();

            if (valueCollection != null)
            {
                int index = 0;
                foreach (object valueWidget in valueCollection)
                {
                    // Each element is registered under "Name[index]", with its value as the
                    // initial text.
                    var newResourceItem = this.GetOrAddResourceItem(target, dependencyProperty.Name, index, valueWidget, propertyPath);
                    if (newResourceItem == null)
                    {
                        continue;
                    }

                    // Elements whose interval has its own binding are left inactive. They are
                    // still added, so indices keep lining up with the intervals.
                    if (this.HasDynamicBinding(target, dependencyProperty, index))
                    {
                        // there is a dynamic binding on the property. We don't need to overwrite it
                    }
                    else
                    {
                        // A resource item has been added/retrieved but we do not yet have a proper binding:
                        newResourceItem.IsActive = true;
                    }

                    validResourceItems.Add(newResourceItem);
                    // The index advances only for elements that produced a resource item, so a
                    // later element takes the slot a skipped one would have had.
                    index++;
                }
            }

            // The binding always replaces the existing one. An empty or null list yields a multi
            // binding with no children.
            this.Bind(target, dependencyProperty, validResourceItems.ToArray());
        }

        private bool HasDynamicBinding(DependencyObject target, DependencyProperty dependencyProperty, int index)
        {
            // Only targets that support string intervals can carry a per-interval binding.
            bool isStringInterval = typeof(ISupportStringIntervals).IsAssignableFrom(target.GetType());
            if (!isStringInterval)
            {
                return false;
            }
            var intervalMapper = target.GetStringIntervalMapper();
            if (intervalMapper == null || intervalMapper.Intervals.Count == 0)
            {
                return false;
            }

            // Indices past the last interval have no interval to carry a binding, so they count as
            // unbound.
            if (index > intervalMapper.Intervals.Count - 1)
            {
                return false;
            }

            // Any binding on the interval's value counts as dynamic, whatever its source.
            return BindingOperations.GetBinding(intervalMapper.Intervals[index], Interval<string>.ValueProperty) != null;
        }

        /// <summary>
        /// Registers the property of a Windows Forms component as multi language resource and binds it, unless the property is already bound.
        /// </summary>
        /// <param name="target">The target for which the binding is created.</param>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="valueToBind">The value to bind.</param>
        /// <param name="propertyPath">The propertyPath will be prefixed to the generated propertyName (optional).</param>
        internal virtual void Bind(IBindableComponent target, string propertyName, object valueToBind, string propertyPath = null)
        {
            var resourceBinding = this.CreateResourceBinding(target, propertyName, valueToBind, propertyPath);
            if (resourceBinding == null)
            {
                return;
            }
            // An existing binding, for example a dynamic one, is not replaced.
            if (!this.IsPropertyBound(target, propertyName))
            {
                //if there is an dynamic Binding e.g. zone property overwrite it not
                target.DataBindings.Add(resourceBinding);
            }
        }

        private DependencyProperty FindDependencyProperty(DependencyObject target, string propertyName)
        {
            var descriptor = TypeDescriptorCache.GetProperties(target.GetType()).Find(propertyName, false);
            if (descriptor == null)
            {
                return null;
            }
            return this.GetDependencyProperty(target, descriptor);
        }

        private DependencyProperty GetDependencyProperty(DependencyObject target, PropertyDescriptor propertyDescriptor)
        {
            // For non-UI business objects the property has a dependency property as well, since we want to bind anything with the multi language resource extension:
            var dependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(propertyDescriptor);
            // Properties without a dependency property backing return null, so callers skip them.
            return dependencyPropertyDescriptor == null ? null : dependencyPropertyDescriptor.DependencyProperty;
        }

        /// <summary>
        /// Resets the binding of a dependency property.
        /// </summary>
        /// <param name="target">The target for which the binding is reset.</param>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <param name="modifiedPropertyPath">The modified property path.</param>
        /// <param name="restoreOldPropertyPath">The restore old property path.</param>
        /// <returns></returns>
        internal bool ResetPropertyBinding(DependencyObject target, DependencyProperty dependencyProperty, string modifiedPropertyPath, string restoreOldPropertyPath)
        {
            if (dependencyProperty == null)
            {
                throw new ArgumentNullException(nameof(dependencyProperty));
            }

            // Check if property is bound:
            var bindingExpression = BindingOperations.GetBindingExpression(target, dependencyProperty);
            // A single binding is checked first; a multi binding is considered only when no single
            // binding exists.
            if (bindingExpression != null)
            {
                return this.ResetBindingExpression(target, dependencyProperty, bindingExpression, modifiedPropertyPath, restoreOldPropertyPath);
            }

            var multiBindingExpression = BindingOperations.GetMultiBindingExpression(target, dependencyProperty);
            if (multiBindingExpression != null)
            {
                return this.ResetMultiBindingExpression(target, dependencyProperty, multiBindingExpression, modifiedPropertyPath, restoreOldPropertyPath);
            }
            // False means the property has no binding of either kind, so nothing was updated.
            return false;
        }

        /// <summary>
        /// Resets the WindowsForms binding.
        /// </summary>
        /// <param name="target">The target for which the binding is reset.</param>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="modifiedDesignerName">The modified designerName.</param>
        /// <param name="restoreOldDesignerName">The restore old designerName.</param>
        /// <returns></returns>
        internal bool ResetBinding(IBindableComponent target, string propertyName, string modifiedDesignerName, string restoreOldDesignerName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            // Check if property is bound:
            var binding = target.DataBindings[propertyName];
            if (binding == null)
            {
                // not a designer resource item (resetting not needed)
                return false;
            }

            // A binding whose source is not a resource item is looked up by the old names, since
            // it may still own a stored item.
            if (!(binding.DataSource is IDesignerResourceItem designerResourceItem))
            {
                return this.ResetDesignerResourceItem(target, propertyName, modifiedDesignerName, restoreOldDesignerName);
            }

            // A binding that already points at a resource item only needs that item's names moved
            // to the component's current names.
            this.SetInfoFromDependencyObject(designerResourceItem, target);
            return true;
        }

        /// <summary>
        /// Resets the binding expression.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <param name="bindingExpression">The binding expression.</param>
        /// <param name="modifiedPropertyPath">The modified property path.</param>
        /// <param name="restoreOldPropertyPath">The restore old property path.</param>
        /// <returns></returns>
        internal bool ResetBindingExpression(DependencyObject dependencyObject, DependencyProperty dependencyProperty, BindingExpression bindingExpression, string modifiedPropertyPath, string restoreOldPropertyPath)
        {
            // Only the names of the resource item are updated; the binding itself is not replaced.
            if (!(bindingExpression.ParentBinding.Source is IDesignerResourceItem designerResourceItem))
            {
                return this.ResetDesignerResourceItem(dependencyObject, dependencyProperty.Name, modifiedPropertyPath, restoreOldPropertyPath);
            }

            this.SetInfoFromDependencyObject(designerResourceItem, dependencyObject);
            return true;
        }

        private bool ResetDesignerResourceItem(object component, string propertyName, string modifiedPropertyPath, string restoreOldPropertyPath)
        {
            // When no old name is given, the current designer name is used, so an unrenamed screen
            // is still found.
            string source = modifiedPropertyPath;
            if (string.IsNullOrEmpty(source))
            {
                source = component.GetDesignerName();
            }

            // When no old name is given, the current variable name is used.
            string designerName = restoreOldPropertyPath;
            if (string.IsNullOrEmpty(designerName))
            {
                designerName = component.GetVariableName();
            }

            IDesignerResourceItem resourceItem;
            resourceItem = _multiLanguageService.FindResourceItem(source, designerName, propertyName);
            
            if (resourceItem == null)
            {
                // not a MultiLanguageResourceItem
                return false;
            }

            SetInfoFromDependencyObject(resourceItem, component);
            return true;
        }

        /// <summary>
        /// Resets the multi binding expression.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <param name="bindingExpression">The multi binding expression.</param>
        /// <param name="modifiedPropertyPath">The modified property path.</param>
        /// <param name="restoreOldPropertyPath">The restore old property path.</param>
        /// <returns></returns>
        internal bool ResetMultiBindingExpression(DependencyObject dependencyObject, DependencyProperty dependencyProperty, MultiBindingExpression bindingExpression, string modifiedPropertyPath, string restoreOldPropertyPath)
        {
            bool result = true;
            // Every child is processed even after one fails, so as many items as possible follow
            // the rename.
            foreach (BindingExpression expression in bindingExpression.BindingExpressions)
            {
                if (!this.ResetBindingExpression(dependencyObject, dependencyProperty, expression, modifiedPropertyPath, restoreOldPropertyPath))
                {
                    result = false;
                }
            }

            return result;
        }

        private void SetInfoFromDependencyObject(IDesignerResourceItem designerResourceItem, object value)
        {
            object container = value;
            if (this.IsListBasedMultiLanguageBinding(designerResourceItem.PropertyName))
            {
                // List-based items are owned by the outermost parent, so the names are taken from
                // there instead of from the element itself.
                container = GetMultiLanguageParent(value);
            }
            designerResourceItem.ObjectName = container.GetVariableName();
            designerResourceItem.DesignerName = container.GetDesignerName();
        }

        /// <summary>
        /// Updates resource items whether to restore or reset them to default values if a change of the screen name and/or widget name was processed
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="oldScreenName">Name of the old screen.</param>
        /// <param name="oldElementName">Name of the old element.</param>
        public void UpdateResourceItems(DependencyObject dependencyObject, string oldScreenName, string oldElementName)
        {
            foreach (PropertyDescriptor propertyDescriptor in GetPropertiesForBinding(dependencyObject))
            {
                if (this.UpdateListResourceItems(dependencyObject, propertyDescriptor, oldScreenName, oldElementName))
                {
                    continue;
                }

                var dependencyProperty = this.GetDependencyProperty(dependencyObject, propertyDescriptor);
                if (dependencyProperty == null) // not a dependency property
                {
                    continue;
                }
                this.ResetPropertyBinding(dependencyObject, dependencyProperty, oldScreenName, oldElementName);
            }
        }

        private bool UpdateListResourceItems(object instance, PropertyDescriptor propertyDescriptor, string oldScreenName, string oldObjectName)
        {
            // Lists of strings are indexed text properties of this object. They are handled as
            // bindings, not as lists of sub-elements.
            if (!typeof(IList).IsAssignableFrom(propertyDescriptor.PropertyType)
                || typeof(IList<string>).IsAssignableFrom(propertyDescriptor.PropertyType))
            {
                return false;
            }

            IList list = propertyDescriptor.GetValue(instance) as IList;
            if (list == null)
            {
                // A null list of elements counts as handled, so it is not treated as a dependency
                // property further on.
                return true;
            }

            // Only dependency objects in the list are updated; other entries are skipped.
            foreach (DependencyObject subInstance in list.OfType<DependencyObject>())
            {
                this.UpdateResourceItems(subInstance, oldScreenName, oldObjectName);
            }
            return true;
        }

        /// <summary>
        /// Updates resource items whether to restore or reset them to default values if a change of the screen name and/or widget name was processed
        /// </summary>
        /// <param name="component"></param>
        /// <param name="oldDesignerName"></param>
        /// <param name="oldObjectName"></param>
        public void UpdateResourceItems(IBindableComponent component, string oldDesignerName, string oldObjectName)
        {
            foreach (PropertyDescriptor propertyDescriptor in GetPropertiesForBinding(component))
            {
                this.ResetBinding(component, propertyDescriptor.Name, oldDesignerName, oldObjectName);
            }
        }

        /// <summary>
        /// Validates the binding.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="propertyName">Name of the property.</param>
        internal void ValidateBinding(FrameworkElement target, string propertyName)
        {
            var dependencyProperty = this.FindDependencyProperty(target, propertyName);
            if (dependencyProperty == null)
            {
                // Not a dependency property:
                return;
            }
            this.ValidateBinding(target, dependencyProperty);
        }

        /// <summary>
        /// Validates the binding.
        /// </summary>
        /// <param name="target">The binding target.</param>
        /// <param name="dependencyProperty">The dependency property.</param>
        public void ValidateBinding(DependencyObject target, DependencyProperty dependencyProperty)
        {
            if (!this.IsPropertyLocalizable(target, dependencyProperty))
            {
                // only check for binding if property has the Localizability flag set
                return;
            }

            var screenName = target.GetDesignerName();
            string elementName = target.GetVariableName();
            var resourceItem = this._multiLanguageService.FindResourceItem(screenName, elementName, dependencyProperty.Name);
            if (resourceItem == null)
            {
                return;
            }

            // check if property is bound
            var bindingExpression = BindingOperations.GetBindingExpression(target, dependencyProperty);

            if (!this.HasBindingExpression(bindingExpression))
            {
                // An unbound property is rebound to the resource found under the current names.
                this.Bind(target, resourceItem);
                return;
            }

            // A binding from any other source takes precedence, so the resource item is marked
            // inactive.
            if (!this.IsResourceItemBinding(bindingExpression))
            {
                // value doesn't come from a resource item
                resourceItem.IsActive = false;
            }
        }

        /// <summary>
        /// Validates the indexed Bindings on Non Visual elements with MultiTexts.
        /// </summary>
        /// <param name="bindingTarget">The binding target.</param>
        /// <param name="dependencyProperty">The dependency property.</param>
        public void ValidateBindingOnNonVisualMultiTexts(DependencyObject bindingTarget, DependencyProperty dependencyProperty)
        {
            var currentSelection = this._globalSelectionService.PrimarySelection as DependencyObject;
            // Applies only when the current primary selection supports string intervals.
            if (currentSelection == null || !(currentSelection is ISupportStringIntervals))
            {
                return;
            }

            // The first public property carrying the multi-text attribute is taken as the string
            // list.
            var stringListProperty = currentSelection.GetType().GetProperties().FirstOrDefault(p => p.GetCustomAttributes(typeof(MultiTextPropertyAttribute), false).Length > 0);
            if (stringListProperty == null)
            {
                return;
            }

            var indexOfInterval = bindingTarget.GetIndexOfCurrentStringInterval(currentSelection);
            string indexedPropertyName = stringListProperty.Name;

            {
                indexedPropertyName += string.Format(LanguageText.IndexerFormatString, indexOfInterval);
                var propertyScreenName = currentSelection.GetDesignerName();
                var propertyObjectName = currentSelection.GetVariableName();
                IDesignerResourceItem resourceItem = this._multiLanguageService.FindResourceItem(propertyScreenName, propertyObjectName, indexedPropertyName);

                if (resourceItem != null)
                {
                    // The multi language resource already exists:
                    BindingExpression bindingExpression = BindingOperations.GetBindingExpression(bindingTarget, dependencyProperty);

                    // A binding target without any binding leaves the item's active state
                    // unchanged.
                    if (this.HasBindingExpression(bindingExpression) && !this.IsResourceItemBinding(bindingExpression))
                    {
                        // value doesn't come from a resource item
                        resourceItem.IsActive = false;
                    }
                }
            }
        }

        private bool HasBindingExpression(BindingExpression bindingExpression)
        {
            return bindingExpression != null;
        }

        private bool IsResourceItemBinding(BindingExpression bindingExpression)
        {
            return bindingExpression != null && bindingExpression.DataItem is IDesignerResourceItem;
        }

        private bool IsBindableTarget(object instance)
        {
            if (instance is DependencyObject || instance is IBindableComponent)
            {
                return true;
            }
            // Only WPF objects and Windows Forms bindable components can carry multi-language
            // bindings.
            return false;
        }

        /// <summary>
        /// Finds the indexed resource item.
        /// </summary>
        /// <param name="target">The multi language target.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public IDesignerResourceItem FindIndexedResourceItem(object target, string propertyName, int index)
        {
            var indexedPropertyName = $"{propertyName}[{index}]";
            return FindIndexedResourceItem(target, indexedPropertyName);
        }

        /// <summary>
        /// Finds the indexed resource item.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="indexedPropertyName"></param>
        /// <returns></returns>
        public IDesignerResourceItem FindIndexedResourceItem(object target, string indexedPropertyName)
        {
            var screenName = target.GetDesignerName();
            var elementName = target.GetVariableName();
            var existingFlatCollection = this._multiLanguageService.FindResourceItems(screenName, elementName);
            // A null collection from the service yields null. Only the first item with a matching
            // name is returned.
            return existingFlatCollection?.Where(item => item.PropertyName == indexedPropertyName).FirstOrDefault();
        }

        /// <summary>
        /// Removes the resource item.
        /// </summary>
        /// <param name="resourceItem">The resource item.</param>
        public void RemoveResourceItem(IResourceItem resourceItem)
        {
            this._multiLanguageService.RemoveResourceItem(resourceItem);
        }

        /// <summary>
        /// Clone an existing MutliBinding and Source
        /// </summary>
        /// <param name="multiBinding"></param>
        public MultiBinding CloneMultiBinding(MultiBinding multiBinding)
        {
            // A binding that is already in use cannot be changed, so a fresh MultiBinding is built
            // and reassigned. Mode and converter carry over.
            var result = new MultiBinding();
            result.Mode = multiBinding.Mode;
            result.Converter = multiBinding.Converter;

            foreach (Binding binding in multiBinding.Bindings)
            {
                // The child bindings are reused as they are, not recreated, so they keep their
                // sources and fallback values.
                result.Bindings.Add(binding);
            }
            return result;
        }

        /// <summary>
        /// Removes obsolete multi language resource items, that have been added by the multi language property bindings for the specified target.
        /// </summary>
        /// <param name="target">The target for which the resource items are removed.</param>
        /// <param name="propertyCollection">The property collection, that defines which properties are bound.</param>
        internal void ResetObsoleteMultiLanguageBindings(object target, PropertyDescriptorCollection propertyCollection, string propertyPath = null)
        {
            if (!this.IsBindableTarget(target))
            {
                return;
            }

            // Nested objects store their resources under the outermost parent's designer and
            // variable names, so the lookup goes through that parent.
            object multiLanguageTarget = this.GetMultiLanguageParent(target);
            string screenName = multiLanguageTarget.GetDesignerName();
            string elementName = multiLanguageTarget.GetVariableName();
            var existingFlatCollection = this._multiLanguageService.FindResourceItems(screenName, elementName);
            // The list is copied to an array first, because removing items below changes the
            // service's collection while it is being walked.
            var existingCollection = existingFlatCollection?.ToArray();

            if (existingCollection == null)
            {
                return;
            }

            foreach (var resourceItem in existingCollection)
            {
                // When binding a nested object, only the items stored under its own path prefix
                // are considered. Items of siblings or of the outer object are left alone.
                if (propertyPath != null && !resourceItem.PropertyName.StartsWith(propertyPath + "."))
                {
                    continue;
                }
                string itemPropertyName = resourceItem.PropertyName;

                // remove the property path portion:
                if (propertyPath != null && itemPropertyName.StartsWith(propertyPath))
                {
                    // Strips the path and the '.' that joins it to the rest. For example, path
                    // "Items[2]" (length 8) and item "Items[2].Text" remove 9 characters, leaving
                    // "Text".
                    itemPropertyName = itemPropertyName.Remove(0, propertyPath.Length + 1); // +1 because of the trailing '.'
                }

                // An item is kept only while the property it names still resolves on the target.
                // Every other item under these names is removed.
                if (this.IsPropertyBound(target, itemPropertyName, propertyCollection))
                {
                    continue;
                }
                this._multiLanguageService.RemoveResourceItem(screenName, elementName, resourceItem.PropertyName);
            }
        }

        /// <summary>
        /// Determines whether a property has a binding at all, no matter wether it is currently bound.
        /// </summary>
        /// <param name="target">The target object.</param>
        /// <param name="propertyName">The name of the property that might be bound.</param>
        /// <returns>
        ///     <c>true</c> if the specified target has binding; otherwise, <c>false</c>.
        /// </returns>
        internal bool HasBindingForWidget(object target, string propertyName)
        {
            return this.IsPropertyBound(target, propertyName, this.GetPropertiesForBinding(target));
        }

        private bool IsPropertyBound(object instance, string propertyName, PropertyDescriptorCollection properties)
        {
            // An empty or whitespace name is rejected rather than treated as unbound.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentException("Parameter contains an invalid value", nameof(propertyName));
            }

            string tail = propertyName;

            // A '!' separates nesting levels. For "Intervals[1]!Text", the head "Intervals[1]"
            // resolves to element 1 of the list, and "Text" is then checked against that element's
            // localizable properties.
            while (!string.IsNullOrEmpty(tail))
            {
                int clip = tail.IndexOf('!');
                if (clip < 0)
                {
                    return this.IsContainedAsMultiLanguageBindingPropertyValue(instance, tail, properties, out object _);
                }

                string head = tail.Substring(0, clip);
                if (!this.IsContainedAsMultiLanguageBindingPropertyValue(instance, head, properties, out object container))
                {
                    return false;
                }
                instance = container;
                // Each level is checked against its own localizable properties, not the outer
                // object's.
                properties = this.GetPropertiesForBinding(instance);
                // Skips the '!' itself, so the next level starts with the next segment.
                clip++;
                tail = tail.Substring(clip, tail.Length - clip);
            }

            return true;
        }

        private bool IsContainedAsMultiLanguageBindingPropertyValue(object instance, string propertyPath, PropertyDescriptorCollection propertyCollection, out object value)
        {
            string indexer = null;
            string indexText = null;
            value = null;
            if (!PropertyNameHelper.GetPropertyName(propertyPath, out propertyPath, out indexer, out indexText))
            {
                return false;
            }

            var propertyDescriptor = propertyCollection[propertyPath];
            if (propertyDescriptor == null)
            {
                return false;
            }
            // The resolved value is passed back out so the caller can descend into it at the next
            // '!' level.
            value = propertyDescriptor.GetValue(instance);

            if (string.IsNullOrWhiteSpace(indexer))
            {
                return true;
            }

            if (!(value is IList values))
            {
                return true;
            }

            // The indexer text is parsed as an int. An index at or past the list's count means the
            // element no longer exists, so the property counts as unbound.
            int index = int.Parse(indexText);
            if (index >= values.Count)
            {
                return false;
            }

            value = values[index];
            return true;
        }

        private bool IsListBasedMultiLanguageBinding(string propertyName)
        {
            // A '!' in a stored property name marks an item that belongs to an element inside a
            // list of another object.
            return propertyName.IndexOf('!') >= 0;
        }

        #endregion
    }
}
