/*
 * Routes binding and data source requests to providers registered at runtime, adding no binding
 * logic of its own. Each binding call scans the binding providers in registration order and uses
 * the first that accepts the input, so earlier registrations take precedence. Each lookup returns
 * null when no provider matches. Data sources are gathered afresh from every data source provider
 * on each call. Change notifications from those providers are merged into one service-level
 * DataSourceChanged event. The shown code only adds providers and never removes them.
 */
namespace Core.Controls.Engine.Bindings
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Linq;
    using Core.Controls.Api.Bindings;
    using Core.Controls.Api.Bindings.BindingProviders;
    using Core.Controls.Api.Bindings.DataSources;
    using Core.Controls.Api.Bindings.PropertyBinders;
    using Core.Engine.CoreService;
    using Core.Utilities.Assertion;
    using Core.Utilities.CoreService;

    /// <summary>
    /// Binding service
    /// </summary>
    [ExportCoreService(typeof(IBindingService))]
    public sealed class BindingService : IBindingService, ICoreService
    {
        /// <summary>
        /// The data source providers
        /// </summary>
        private readonly List<IDataSourceProvider> dataSourceProviders;

        /// <summary>
        /// The binding providers
        /// </summary>
        private readonly List<IBindingProvider> bindingProviders;

        /// <summary>
        /// Both lists start empty, so until providers are registered every IsSupporting returns
        /// false, every Provide method returns null and every data source query yields an empty
        /// array.
        /// </summary>
        public BindingService()
        {
            this.dataSourceProviders = new List<IDataSourceProvider>();
            this.bindingProviders = new List<IBindingProvider>();
        }

        /// <inheritdoc/>
        public void RegisterBindingProvider(IBindingProvider bindingProvider)
        {
            Assert.IsNotNull(bindingProvider, "Binding provider cannot be null");
            // The duplicate check uses List.Contains, so it relies on the provider's Equals, which
            // is reference identity unless the provider overrides it.
            Assert.IsFalse(this.bindingProviders.Contains(bindingProvider), "Binding provider is already registered");
            this.bindingProviders.Add(bindingProvider);
        }

        /// <inheritdoc/>
        public bool IsSupporting(BindingSourceDescription bindingSourceDescription)
        {
            // Uses the same lookup as ProvideWpfBinding and ProvideWinFormsBinding, so callers can
            // test for support before asking for a binding.
            return this.GetProvider(bindingSourceDescription) is not null;
        }

        /// <inheritdoc/>
        public bool IsSupporting(System.Windows.Data.Binding binding)
        {
            return this.GetProvider(binding) is not null;
        }

        /// <inheritdoc/>
        public bool IsSupporting(System.Windows.Forms.Binding binding)
        {
            return this.GetProvider(binding) is not null;
        }

        /// <inheritdoc/>
        public System.Windows.Data.Binding? ProvideWpfBinding(BindingSourceDescription bindingSourceDescription)
        {
            IBindingProvider? provider = this.GetProvider(bindingSourceDescription);

            // Null comes back either when no provider matches or when the chosen provider itself
            // returns null.
            return provider?.ProvideWpfBinding(bindingSourceDescription);
        }

        /// <inheritdoc/>
        public System.Windows.Forms.Binding? ProvideWinFormsBinding(BindingSourceDescription bindingSourceDescription, string targetPropertyName, object? dataSource, IValueConverterCF? converter, bool twoWayBinding)
        {
            IBindingProvider? provider = this.GetProvider(bindingSourceDescription);

            // Only the description chooses the provider; the target property, data source,
            // converter and direction flag are passed through unchanged.
            return provider?.ProvideWinFormsBinding(bindingSourceDescription, targetPropertyName, dataSource, converter, twoWayBinding);
        }

        /// <inheritdoc/>
        public BindingSourceDescription? ProvideBindingSourceDescription(System.Windows.Data.Binding binding)
        {
            IBindingProvider? provider = this.GetProvider(binding);

            // Works in the reverse direction, rebuilding a description from an existing WPF
            // binding, with the provider chosen by what it accepts as a binding.
            return provider?.ProvideBindingSourceDescription(binding);
        }

        /// <inheritdoc/>
        public BindingSourceDescription? ProvideBindingSourceDescription(System.Windows.Forms.Binding binding)
        {
            IBindingProvider? provider = this.GetProvider(binding);

            return provider?.ProvideBindingSourceDescription(binding);
        }

        /// <summary>
        /// Gets the provider.
        /// </summary>
        /// <param name="bindingSourceDescription">The binding source description.</param>
        /// <returns>The provider</returns>
        private IBindingProvider? GetProvider(BindingSourceDescription bindingSourceDescription)
        {
            // Stops at the first provider that returns true. If providers A and B are registered
            // in that order and both accept a description, A is used and B's IsSupporting is never
            // called.
            return this.bindingProviders.FirstOrDefault(p => p.IsSupporting(bindingSourceDescription));
        }

        /// <summary>
        /// Gets the provider.
        /// </summary>
        /// <param name="binding">The binding.</param>
        /// <returns>The provider</returns>
        private IBindingProvider? GetProvider(System.Windows.Data.Binding binding)
        {
            return this.bindingProviders.FirstOrDefault(p => p.IsSupporting(binding));
        }

        /// <summary>
        /// Gets the provider.
        /// </summary>
        /// <param name="binding">The binding.</param>
        /// <returns>The provider</returns>
        private IBindingProvider? GetProvider(System.Windows.Forms.Binding binding)
        {
            return this.bindingProviders.FirstOrDefault(p => p.IsSupporting(binding));
        }

        /// <inheritdoc/>
        public event EventHandler? DataSourceChanged;

        /// <inheritdoc/>
        public void RegisterDataSourceProvider(IDataSourceProvider dataSourceProvider)
        {
            Assert.IsNotNull(dataSourceProvider, "Data source provider cannot be null");
            // The handler is attached to each provider passed in, so a change in any one of them
            // surfaces as this service's DataSourceChanged.
            dataSourceProvider.DataSourceChanged += this.CachedDataSourceProvider_DataSourceChanged;

            Assert.IsFalse(this.dataSourceProviders.Contains(dataSourceProvider), "Data source provider is already registered");
            this.dataSourceProviders.Add(dataSourceProvider);
        }

        /// <inheritdoc/>
        public IEnumerable<IDataSource> GetDataSourcesForDesigner(IDesignerHost designer)
        {
            // Each provider receives the designer host and may return null, and nulls are dropped.
            // With three providers where one returns null, the caller gets a two-element array.
            // ToArray fixes the result, so enumerating it again does not query the providers
            // again.
            return this.dataSourceProviders
                .Select(p => p.ProvideDataSource(designer))
                .Where(ds => ds is not null)
                .ToArray();
        }

        /// <inheritdoc/>
        public IEnumerable<IDataSource> GetDataSources()
        {
            // Same gathering and filtering as the designer variant, but providers are asked
            // without a designer host.
            return this.dataSourceProviders
                .Select(p => p.ProvideDataSource())
                .Where(ds => ds is not null)
                .ToArray();
        }

        /// <inheritdoc/>
        public IEnumerable<IDataSource> GetArrayDataSources()
        {
            // Collects array data sources through each provider's separate ProvideArrayDataSource
            // call, with nulls dropped the same way.
            return this.dataSourceProviders
                .Select(p => p.ProvideArrayDataSource())
                .Where(ds => ds is not null)
                .ToArray();
        }

        /// <summary>
        /// The provider's sender is discarded and this service is passed instead, so subscribers
        /// cannot tell which provider raised the change.
        /// </summary>
        private void CachedDataSourceProvider_DataSourceChanged(object? sender, EventArgs e)
        {
            this.DataSourceChanged.Fire(this);
        }
    }
}
