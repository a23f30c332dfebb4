using System;
using System.Windows.Forms;
using Core.Controls.Api.Bindings.DataSources;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Bindings
{
    /// <summary>
    /// This class act as provider for <see cref="BindingSourceDescription.FullName"/> given a <see cref="Binding"/>.
    /// </summary>
    public class DataItemBindingSourceDescriptionProvider : IBindingSourceDescriptionProvider
    {
        private readonly IDataItemProxyProvider dataItemProxyProvider;

        /// <summary>
        /// This class act as provider for <see cref="BindingSourceDescription.FullName"/> given a <see cref="Binding"/>.
        /// </summary>
        /// <param name="dataItemProxyProvider"> A instance of <see cref="IDataItemProxyProvider"/></param>
        /// <exception cref="Peldevio.ApplicationFramework.Common.Utilities.Assertion.AssertionException">
        /// When the parameter <paramref name="dataItemProxyProvider"/> is null.
        /// </exception>
        public DataItemBindingSourceDescriptionProvider(IDataItemProxyProvider dataItemProxyProvider)
        {
            Assert.IsNotNull(dataItemProxyProvider, "DataItemProxyProvider cannot be null");
            this.dataItemProxyProvider = dataItemProxyProvider;
        }

        /// <summary>
        /// This method try to return the type of binding source.
        /// </summary>
        /// <param name="binding">The binding which is in context.</param>
        /// <param name="type">When this method return is true the type that we try to find. Otherwise null.</param>
        /// <returns>True if it was possible to return the type, otherwise false.</returns>
        public bool TryGetTypeOfSource(Binding binding, out Type type)
        {
            type = null;
            var dataItemProxy = binding.DataSource as IDataItemProxy;
            if (dataItemProxy == null)
            {
                return false;
            }

            type = dataItemProxy.Type;
            return true;
        }

        /// <summary>
        /// This method try to return the type of binding source.
        /// </summary>
        /// <param name="bindingSourceDescription">The binding source description where you can extract the <see cref="BindingSourceDescription.FullName"/></param>
        /// <param name="bindingTargetDescription">The <see cref="BindingTargetDescription"/> which we want to connect to the binding source.</param>
        /// <param name="type">When this method return is true, the type. Otherwise null. </param>
        /// <returns>True if it was possible to return the type, otherwise false.</returns>
        public bool TryGetTypeOfSource(BindingSourceDescription bindingSourceDescription, BindingTargetDescription bindingTargetDescription, out Type type)
        {
            type = null;
            var dataItemProxy = this.dataItemProxyProvider[bindingSourceDescription.FullName];
            if (dataItemProxy == null)
            {
                return false;
            }

            type = dataItemProxy.Type;
            return true;
        }
    }
}
