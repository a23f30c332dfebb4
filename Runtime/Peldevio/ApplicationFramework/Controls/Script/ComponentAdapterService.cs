/*
 * Creates script adapters for components. It extends the base service's lookup with an adapter
 * named by an attribute on the object and, failing that, a shared null adapter for objects that
 * need none.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class ComponentAdapterService : ObjectCFAdapterServiceBase, IComponentAdapterService
    {
        public ComponentAdapterService()
        {
        }

        public ComponentAdapterService(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        protected override bool TryCreateAdapter(object adaptedObject, out IObjectCFAdapter objectAdapter)
        {
            // Lookup order is the base service first, then the attribute, then the null adapter;
            // false is returned only when all three fail, and objectAdapter is then null.
            if (base.TryCreateAdapter(adaptedObject, out objectAdapter))
            {
                return true;
            }

            IObjectCFAdapter objectAdapterFromAttribute = GetAdapterFromAttribute(adaptedObject);
            objectAdapter = objectAdapterFromAttribute;

            if (objectAdapter != null)
            {
                return true;
            }

            if (!IsAdapterRequired(adaptedObject))
            {
                objectAdapter = NullAdapter;
                return true;
            }

            return false;
        }

        #region IAdapterService Members
        /// <summary>
        /// The explicit IAdapterService members forward to CreateAdapter and RemoveAdapter with the
        /// same argument.
        /// </summary>
        T IAdapterService.CreateAdapter<T>(object adaptedObject)
        {
            return CreateAdapter<T>(adaptedObject);
        }

        void IAdapterService.RemoveAdapter(object adaptedObject)
        {
            RemoveAdapter(adaptedObject);
        }
        #endregion
    }
}
