/*
 * Keeps one script adapter per adapted object and works out which adapter type a runtime type
 * needs. Adapter types come from the ScriptAdapterAttribute on a type and are cached per type. New
 * adapters are given their object, passed through InitializeAdapter and then stored in
 * m_ObjectAdapters, so a later CreateAdapter or TryCreateAdapter call for the same object finds
 * them. RemoveAdapter undoes both the cache entry and, for component adapters, the container
 * registration. The explicit IAdapterService members forward to protected virtual methods, so
 * subclasses change behaviour by overriding those.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;
using System.ComponentModel.Design;
using Core.Controls.Api.Designer;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public abstract class ObjectCFAdapterServiceBase : IAdapterService
    {
        /// <summary>
        /// Adapters keyed by the object they wrap, using the dictionary's default equality for the
        /// key.
        /// </summary>
        protected Dictionary<object, IObjectCFAdapter> m_ObjectAdapters;
        /// <summary>
        /// Per-type cache of adapter types, where null records that a type has no attribute; it is
        /// static, so every instance shares it, and each constructor replaces it with an empty
        /// dictionary.
        /// </summary>
        protected static Dictionary<Type, Type> m_ObjectAdapterTypes;
        protected IComponentContainerService m_ComponentContainerService;

        public ObjectCFAdapterServiceBase()
        {
            m_ObjectAdapters = new Dictionary<object, IObjectCFAdapter>();
            m_ObjectAdapterTypes = new Dictionary<Type, Type>();
        }

        /// <summary>
        /// Component adapters are added to the provider's IComponentContainerService; without one
        /// (as with the parameterless constructor) they are not put in a container.
        /// </summary>
        public ObjectCFAdapterServiceBase(IServiceProvider serviceProvider) : this()
        {
            m_ComponentContainerService = serviceProvider.GetService(typeof(IComponentContainerService)) as IComponentContainerService;
        }

        /// <summary>
        /// Created on first read of NullAdapter and then reused as the one shared instance.
        /// </summary>
        private static NullAdapter m_NullAdapter;

        public static NullAdapter NullAdapter
        {
            get
            {
                if (m_NullAdapter == null)
                {
                    m_NullAdapter = new NullAdapter();
                }

                return m_NullAdapter;
            }
        }

        /// <summary>
        /// A null object, or an object whose adapter could not be made, yields the shared
        /// NullAdapter converted with as, which is null whenever T is not compatible with
        /// NullAdapter.
        /// </summary>
        protected virtual T CreateAdapter<T>(object adaptedObject) where T : class, IObjectCFAdapter, new()
        {
            if ( !ReferenceEquals(adaptedObject, null) )
            {
                IObjectCFAdapter objectAdapter = null;
                // A cached NullAdapter does not count as a hit, so creation is attempted again.
                if (m_ObjectAdapters.TryGetValue(adaptedObject, out objectAdapter) && !(objectAdapter is NullAdapter))
                {
                    return (T)objectAdapter;
                }

                objectAdapter = GetObjectAdapter<T>(adaptedObject);

                if ( !ReferenceEquals(objectAdapter, null) )
                {
                    return objectAdapter as T;
                }
            }

            return ObjectCFAdapterServiceBase.NullAdapter as T;
        }


        protected virtual bool TryCreateAdapter(object adaptedObject, out IObjectCFAdapter objectAdapter)
        {
            return m_ObjectAdapters.TryGetValue(adaptedObject,out objectAdapter); 
        }

        /// <summary>
        /// Adapters that are not IComponent are left alone, and in design mode nothing is added to
        /// the container.
        /// </summary>
        protected virtual void InitializeAdapter(IObjectCFAdapter objectAdapter)
        {
            var component = objectAdapter as IComponent;

            if (ReferenceEquals(component, null))
            {
                return;
            }

            if (!PeldevioDesignerProperties.IsInDesignMode && !ReferenceEquals(m_ComponentContainerService, null))
            {
                m_ComponentContainerService.AddComponent(component);
            }
        }

        /// <summary>
        /// AdaptedObject is set before InitializeAdapter, so the adapter already wraps its object
        /// when it goes into the container; Add throws if the object already has an entry.
        /// </summary>
        protected T GetObjectAdapter<T>(object adaptedObject) where T : class, IObjectCFAdapter, new()
        {
            T objectAdapter = new T();
            objectAdapter.AdaptedObject = adaptedObject;
            InitializeAdapter(objectAdapter);
            m_ObjectAdapters.Add(adaptedObject, objectAdapter);
            return objectAdapter;
        }

        protected virtual void RemoveAdapter(object adaptedObject)
        {
            IObjectCFAdapter objectAdapter;
            // For an unknown object objectAdapter stays null, Remove does nothing and no container
            // call is made.
            m_ObjectAdapters.TryGetValue(adaptedObject, out objectAdapter);
            m_ObjectAdapters.Remove(adaptedObject);

            // The component removed from the container is the adapter, not the adapted object.
            var component = objectAdapter as IComponent;

            if (!ReferenceEquals(component, null) && !ReferenceEquals(m_ComponentContainerService, null))
            {
                m_ComponentContainerService.RemoveComponent(component);
            }


        }

        /// <summary>
        /// A type without the attribute gives a null adapter type, and IsAssignableFrom(null)
        /// returns false.
        /// </summary>
        protected virtual bool IsAdapterRequired(object adaptedObject)
        {
            Type pType = adaptedObject.GetType();
            Type pAdaptedType = GetAdapterType(pType);

            if (typeof(IObjectCFAdapter).IsAssignableFrom(pAdaptedType))
            {
                return true;
            }

            return false;
        }

        protected virtual ScriptAdapterAttribute GetScriptAdapterAttribute(Type type)
        {
            return ((ScriptAdapterAttribute[])type.GetCustomAttributes(typeof(ScriptAdapterAttribute), inherit: true)).FirstOrDefault();
        }

        protected Type GetAdapterType(Type type)
        {
            Type adapterType;
            if (m_ObjectAdapterTypes.TryGetValue(type, out adapterType))
            {
                return adapterType;
            }

            ScriptAdapterAttribute attribute = GetScriptAdapterAttribute(type);

            if (!ReferenceEquals(attribute, null))
            {
                adapterType = attribute.AdapterType;
            }

            // Misses are cached as null too, so the attribute lookup runs only once per type.
            m_ObjectAdapterTypes.Add(type, adapterType);

            return adapterType;
        }

        protected IObjectCFAdapter GetAdapterFromAttribute(object adaptedObject)
        {
            Type adapterType = GetAdapterType(adaptedObject.GetType());

            if (ReferenceEquals(adapterType, null))
            {
                return null;
            }

            // Needs a public parameterless constructor; a type that does not implement
            // IObjectCFAdapter gives null and nothing is cached.
            var objectAdapter = Activator.CreateInstance(adapterType) as IObjectCFAdapter;

            if (ReferenceEquals(objectAdapter, null))
            {
                return null;
            }

            objectAdapter.AdaptedObject = adaptedObject;
            InitializeAdapter(objectAdapter);
            m_ObjectAdapters.Add(adaptedObject, objectAdapter);
            return objectAdapter;
        }

        T IAdapterService.CreateAdapter<T>(object adaptedConrol)
        {
            return CreateAdapter<T>(adaptedConrol);
        }

        bool IAdapterService.TryCreateAdapter(object adaptedControl, out IObjectCFAdapter objectAdapter)
        {
            return TryCreateAdapter(adaptedControl, out objectAdapter);
        }

        void IAdapterService.RemoveAdapter(object adaptedControl)
        {
           RemoveAdapter(adaptedControl);
        }

        bool IAdapterService.IsAdapterRequired(object adaptedControl)
        {
            return IsAdapterRequired(adaptedControl);
        }
    }
}
