/*
 * Process-wide IServiceContainer that forwards every add, remove and lookup to
 * ServiceContainerCF.Instance, so services registered through it share one store with that
 * container. The single instance is created on the first read of Instance, and during creation it
 * registers itself under IServiceContainer.
 */
using System;
using System.ComponentModel.Design;
using Core.Api.Service;

namespace Core.Component.Engine.Service
{
    internal sealed class DesignerHostServiceContainer :
        IServiceContainer
    {
        #region Members

        /// <summary>
        /// Holds the single instance, created on demand by the Instance getter.
        /// </summary>
        private static DesignerHostServiceContainer m_DesignerHostServiceContainer;

        #endregion

        #region Constructors

        /// <summary>
        /// The private constructor means Instance is the only way to obtain the container.
        /// </summary>
        private DesignerHostServiceContainer()
        {
        }

        #endregion

        #region Properties

        public static DesignerHostServiceContainer Instance
        {
            get
            {
                // On first access the instance is created and then added to the shared container
                // as the IServiceContainer service; later accesses return the stored instance
                // unchanged.
                if (m_DesignerHostServiceContainer == null)
                {
                    m_DesignerHostServiceContainer = new DesignerHostServiceContainer();
                    m_DesignerHostServiceContainer.AddService(typeof(IServiceContainer), m_DesignerHostServiceContainer);
                }

                return m_DesignerHostServiceContainer;
            }
        }

        #endregion

        #region IServiceContainer Members

        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            // The promote flag is passed through unchanged; this class adds no handling of its
            // own.
            ServiceContainerCF.Instance.AddService(serviceType, callback, promote);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            ServiceContainerCF.Instance.AddService(serviceType, callback);
        }

        public void AddService(Type serviceType, object serviceInstance, bool promote)
        {
            ServiceContainerCF.Instance.AddService(serviceType, serviceInstance, promote);
        }

        public void AddService(Type serviceType, object serviceInstance)
        {
            ServiceContainerCF.Instance.AddService(serviceType, serviceInstance);
        }

        public void RemoveService(Type serviceType, bool promote)
        {
            ServiceContainerCF.Instance.RemoveService(serviceType, promote);
        }

        public void RemoveService(Type serviceType)
        {
            ServiceContainerCF.Instance.RemoveService(serviceType);
        }

        #endregion

        #region IServiceProvider Members

        public object GetService(Type serviceType)
        {
            // Lookups go straight to the shared container, since this class stores no services
            // itself.
            return ServiceContainerCF.Instance.GetService(serviceType);
        }

        #endregion
    }
}
