/*
 * Holds resource items in a sortable binding list and describes its columns to data binding
 * through ITypedList. Besides the properties of TComponent, it adds one column per language
 * reported by the multi-language service. Between BeginInit and EndInit, AddUnique accepts every
 * item. Outside that window it drops any item whose Key is already in the list. The explicit
 * interface members only forward to protected virtual methods, so subclasses can change the
 * behaviour by overriding those methods.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Peldevio.ApplicationFramework.Common.Collections;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public class ResourceItemList<TComponent, TInterface> : SortableBindingList<TInterface>, ISupportInitialize, IResourceItemList<TInterface>, IBindingList, ITypedList
        where TInterface : IResourceItem
    {
        /// <summary>
        /// Computed once for each closed generic type and shared by all instances, so it must never
        /// be changed in place.
        /// </summary>
        private static readonly PropertyDescriptorCollection ComponentProperties =
            TypeDescriptor.GetProperties(typeof (TComponent));

        public ResourceItemList()
        {
            IsInitializing = false;
        }

        public bool IsInitializing { get; private set; }
        
        /// <summary>
        /// Outside initialization the duplicate check scans the whole list, so each add costs time
        /// in proportion to the list length. An item with an existing key is silently ignored.
        /// </summary>
        protected virtual void AddUnique(TInterface item)
        {
            // During initialization no duplicate check is made, so repeated keys can enter the
            // list.
            if (IsInitializing)
            {
                base.Add(item);
            }
            else if (this.Cast<IResourceItem>().Any(v => v.Key.Equals(item.Key)))
            {
            }
            else
            {
                base.Add(item);
            }
        }

        protected virtual PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return AddLanguageProperties(ComponentProperties);
        }

        private PropertyDescriptorCollection AddLanguageProperties(PropertyDescriptorCollection properties)
        {
            // The service is queried on every call, so changes to the language set appear the next
            // time binding asks for the item properties.
            var multiLanguage = ServiceContainerCF.GetService<IMultiLanguageServiceCF>();
            if (multiLanguage.Languages.Count() == 0)
            {
                // With no languages, the shared static collection is returned unchanged.
                return properties;
            }

            // The descriptors are copied into a new collection so that adding language columns
            // never changes the shared ComponentProperties.
            var newProperties = new PropertyDescriptorCollection(properties.OfType<PropertyDescriptor>().ToArray());

            foreach (var language in multiLanguage.Languages)
            {
                // Adds one column per language, named by the language name.
                newProperties.Add(new ResourceItemPropertyDescriptor<TComponent>(language.Name));
            }

            return newProperties;
        }

        protected virtual string GetListName(PropertyDescriptor[] listAccessors)
        {
            return typeof (TInterface).Name;
        }

        protected virtual void BeginInit()
        {
            IsInitializing = true;
        }

        protected virtual void EndInit()
        {
            IsInitializing = false;
        }

        void ISupportInitialize.BeginInit()
        {
            BeginInit();
        }

        void ISupportInitialize.EndInit()
        {
            EndInit();
        }

        void IResourceItemList<TInterface>.AddUnique(TInterface resourceItem)
        {
            this.AddUnique(resourceItem);
        }

        [DebuggerStepThrough]
        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return GetItemProperties(listAccessors);
        }

        [DebuggerStepThrough]
        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            return this.GetListName(listAccessors);
        }

        void IBindingList.ApplySort(PropertyDescriptor prop, ListSortDirection direction)
        {
            base.ApplySort(prop, direction);
        }
    }
}
