using Core.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Common.MultiLanguage
{
    /// <summary>
    /// Helps to edit a copy of a DependencyObject with IDesignerResourceItem binding.
    /// Initialize will create clone objects which are not in a visual tree, so they can be hosted easier and safe.
    /// </summary>
    public class MultiLanguageEditClonesHelper
    {
        private readonly DependencyObject _rootObject;
        private readonly Dictionary<DependencyObject, Dictionary<DependencyProperty, IDesignerResourceItem>> _bindings;

        public MultiLanguageEditClonesHelper(DependencyObject rootObject)
        {
            _rootObject = rootObject;
            _bindings = new Dictionary<DependencyObject, Dictionary<DependencyProperty, IDesignerResourceItem>>();
        }

        public void Initialize<T>(IEnumerable<T> originalObjects)
        {
            foreach (T originalObject in originalObjects)
            {
                var cloneableObject = originalObject as ICloneable;
                if (cloneableObject == null)
                {
                    throw new ArgumentException("objects has to be deep clonable DependencyObjects");
                }

                var dependencyObject = originalObject as DependencyObject;
                if (dependencyObject == null)
                {
                    throw new ArgumentException("objects has to be deep clonable DependencyObjects");
                }

                // Bindings are read from the original before cloning, since the clone is not
                // expected to keep them.
                var bindings = FindDesignerResourceItemBindings(originalObject as DependencyObject);

                var clone = (T)((ICloneable)originalObject).Clone();
                // The clone is the key, so adding the same clone twice throws. Values map each
                // localizable dependency property to its bound resource item. An original with no
                // such bindings still gets an entry with an empty map.
                _bindings.Add(clone as DependencyObject, bindings);
            }
        }

        public IEnumerable<T> GetClones<T>()
        {
            // Clones come back in dictionary key order, filtered to those assignable to T.
            return _bindings.Keys.OfType<T>();
        }

        /// <summary>
        /// In order to apply changes, the changes the current language values has to be transferred into reference values.
        /// In order to be able to to so, the means are explained with an example.
        /// 
        /// (Language Neutral)
        /// a.) (TitleBar.Title.ReferenceValue = "A")
        /// (Language German)
        /// b.) (TitleBar.Title.ReferenceValue = "A")
        /// c.) TitleBar.Title.CurrentValue = "A==>DE"?
        /// (CurrentLanguage = German)
        /// d.) By leaving the CurrentValue as it is the behaviour is, like the user expects to be.
        ///    The ReferenceValue will be overwritten but the CurrentValue stays. 
        ///    This means that the CurrentLanguage = German will contain a translation. 
        ///    Thus from now on this translation would get shown. Behaviour differs to user expectations.
        /// e.) Instead the CurrentValue will be set back to ReferenceValue. 
        ///    This way the german translation is forgotten and future changes can again propagate.
        /// </summary>
        public void Apply<T>(IEnumerable<T> objects)
        {
            // This only checks the DependencyObject type; ICloneable is not required here.
            if (objects.Any(path => !(path is DependencyObject)))
            {
                throw new ArgumentException("objects has to be deep clonable DependencyObjects");
            }

            var dependencyObjects = objects.Cast<DependencyObject>();

            var multiLanguagePropertyBinder = new MultiLanguagePropertyBinder();

            // Only items recorded for clones of type T are removed from the binder before
            // rebinding the root.
            var clonesBindings = _bindings.Where(kv => kv.Key is T).SelectMany(kv => kv.Value).Select(kv => kv.Value);
            foreach (var resourceItem in clonesBindings)
            {
                multiLanguagePropertyBinder.RemoveResourceItem(resourceItem);
            }

            // Rebinding runs after the removals and before any values are transferred, so the loop
            // below reads the bindings that result from it.
            multiLanguagePropertyBinder.Bind(_rootObject, null, false);

            foreach (var dependencyObject in dependencyObjects)
            {
                // The dictionary lookup inside uses each passed object as a key. This lines up
                // only when the objects passed in are the clones returned by GetClones.
                PrepareSeperateTranslation(dependencyObject);
            }
        }

        private Dictionary<DependencyProperty, IDesignerResourceItem> FindDesignerResourceItemBindings(DependencyObject originalObject)
        {
            var properties = FindLocalizablePropertys(originalObject);
            var bindings = new Dictionary<DependencyProperty, IDesignerResourceItem>();
            foreach (PropertyDescriptor property in properties)
            {
                var dependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(property);
                // Plain CLR properties have no dependency-property descriptor and are skipped.
                if (dependencyPropertyDescriptor == null)
                    continue;

                var designerResourceItem = FindDesignerResourceItemOnProperty(originalObject, dependencyPropertyDescriptor.DependencyProperty);
                if (designerResourceItem == null)
                    continue;

                bindings.Add(dependencyPropertyDescriptor.DependencyProperty, designerResourceItem);
            }

            return bindings;
        }

        private PropertyDescriptorCollection FindLocalizablePropertys(object originalObject)
        {
            var allProperties = TypeDescriptorCache.GetProperties(originalObject.GetType()).Cast<PropertyDescriptor>();
            // Only properties marked localizable are considered for resource bindings.
            return new PropertyDescriptorCollection(allProperties.Where(p => p.IsLocalizable).ToArray());
        }

        private IDesignerResourceItem FindDesignerResourceItemOnProperty(DependencyObject originalObject, DependencyProperty property)
        {
            var binding = BindingOperations.GetBinding(originalObject, property);
            if (binding == null) return null;
            // Returns null when there is no binding or its source is not a designer resource item.
            // Multi-bindings and priority bindings yield no Binding here.
            return binding.Source as IDesignerResourceItem;
        }

        private void SetValueOnProperty(IDesignerResourceItem resourceItem, object value)
        {
            var isNeutral = string.IsNullOrEmpty(Core.Api.Service.ServiceContainerCF.GetService<IMultiLanguageService>().CurrentLanguage);
            // With no current language set there is no translation to protect, so the item is left
            // unchanged.
            if (isNeutral)
                return;

            // with this code avoid the  TitleBar="A==>DE" -> hmi.xaml
            resourceItem.CurrentValue = resourceItem.ReferenceValue;

            resourceItem.ReferenceValue = value;
        }


        private void PrepareSeperateTranslation(DependencyObject dependencyObject)
        {
            var originalValuesOfResourceBindings = FindDesignerResourceItemBindings(dependencyObject);
            if (originalValuesOfResourceBindings.Count == 0)
                return;

            // A missing entry leaves valuesOfResourceBindings null. Each bound property then has
            // its reference value set to null, outside the neutral language.
            _bindings.TryGetValue(dependencyObject, out var valuesOfResourceBindings);
            foreach (var property in originalValuesOfResourceBindings.Keys)
            {
                var resourceItem = originalValuesOfResourceBindings[property];

                if (valuesOfResourceBindings == null)
                {
                    SetValueOnProperty(resourceItem, null);
                    continue;
                }

                // A property bound on this object but not recorded for its clone also gets a null
                // reference value.
                if (!valuesOfResourceBindings.TryGetValue(property, out var clearDestination))
                {
                    SetValueOnProperty(resourceItem, null);
                    continue;
                }

                SetValueOnProperty(resourceItem, clearDestination.ReferenceValue);
                CopyTranslations(resourceItem, clearDestination);
            }
        }

        /// <summary>
        /// Copies the translations of the edited item that the resource item does not have yet.
        /// </summary>
        private void CopyTranslations(IDesignerResourceItem resourceItem, IDesignerResourceItem clearDestination)
        {
            foreach (var languageValue in clearDestination.LanguageValues)
            {
                // An existing translation is never overwritten; only languages the resource item
                // lacks are added.
                if (resourceItem.LanguageValues.ContainsKey(languageValue.Key))
                    continue;
                resourceItem.LanguageValues.Add(languageValue.Key, languageValue.Value);
            }
        }

    }
}
