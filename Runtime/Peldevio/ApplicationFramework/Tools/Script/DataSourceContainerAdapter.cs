/*
 * Wraps a data source container for scripting: AdaptedObject stores the container, and Name,
 * IsActive and ID read or write through to it, so those members throw NullReferenceException until
 * a container is assigned.
 */
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Script
{
    public class DataSourceContainerAdapter : ObjectCFAdapter, IDataSourceContainerAdapter
    {
        private IDataSourceContainer containerProvider;

        public override object AdaptedObject
        {
            get
            {
                return containerProvider;
            }
            set
            {
                // The setter casts to the concrete OpcClient.DataSourceContainer, so assigning any
                // other type throws InvalidCastException, while null is accepted.
                containerProvider = (OpcClient.DataSourceContainer)value;
            }
        }

        public override string Name
        {
            get
            {
                return containerProvider.Name;
            }
        }

        #region IDataSourceContainerAdapter Members

        /// <summary>
        /// The explicit interface version is read-only and returns the same object as the
        /// overridden property.
        /// </summary>
        object IDataSourceContainerAdapter.AdaptedObject
        {
            get
            {
                return this.AdaptedObject;
            }
        }

        bool IDataSourceContainerAdapter.IsActive
        {
            get
            {
                return containerProvider.IsActive;
            }
            set
            {
                containerProvider.IsActive = value;
            }
        }

        string IDataSourceContainerAdapter.ID
        {
            get
            {
                return containerProvider.ID;
            }
        }

        #endregion
    }
}
