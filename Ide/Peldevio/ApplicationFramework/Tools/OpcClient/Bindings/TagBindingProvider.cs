using System.Collections.Generic;
using System.Linq;
using Core.Controls.Api.Bindings;
using Core.Controls.Api.Bindings.BindingProviders;
using Core.Controls.Api.Bindings.DataSources;
using Core.Controls.Api.Bindings.PropertyBinders;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
using Peldevio.ApplicationFramework.Tools.OpcClient.Bindings.Private;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Bindings
{
  /// <summary>
  /// Handles all providers for tag binding.
  /// </summary>
  public class TagBindingProvider : IBindingProvider
  {
    #region Fields
    private readonly List<IBindingProvider> _providers;
    #endregion

    #region Init

    /// <summary>
    /// Constructor.
    /// </summary>
    public TagBindingProvider()
    {
      // Order matters: the first provider whose IsSupporting returns true wins. For Windows Forms
      // bindings both providers accept any IDataItemProxy data source, so the structured provider
      // always handles those and the data item provider is never reached for them.
      _providers = new List<IBindingProvider>
                   {
                     new StructuredTagBindingProvider(),
                     new DataItemBindingProvider()
                   };
    }
    #endregion

    #region IBindingProvider Members    

    /// <inheritdoc />
    public bool IsSupporting(BindingSourceDescription bindingSourceDescription)
    {
      // False when neither provider accepts the description, including when it is null, since both
      // providers test it with "is".
      return GetProviderFor(bindingSourceDescription) != null;
    }

    /// <inheritdoc />
    public bool IsSupporting(System.Windows.Data.Binding binding)
    {
      // A null binding is not supported; both providers check for null before reading Source or
      // Path.
      return GetProviderFor(binding) != null;
    }

    /// <inheritdoc />
    public bool IsSupporting(System.Windows.Forms.Binding binding)
    {
      return GetProviderFor(binding) != null;
    }

    /// <inheritdoc />
    public System.Windows.Data.Binding ProvideWpfBinding(BindingSourceDescription bindingSourceDescription)
    {
      IBindingProvider provider = GetProviderFor(bindingSourceDescription);
      // A caller should check IsSupporting first; this assertion reports when no provider exists,
      // and the call below then runs on a null provider.
      Assert.IsNotNull(provider, $"No provider available for {bindingSourceDescription}!");
      return provider.ProvideWpfBinding(bindingSourceDescription);
    }

    /// <inheritdoc />
    public System.Windows.Forms.Binding ProvideWinFormsBinding(BindingSourceDescription bindingSourceDescription, string targetPropertyName, object dataSource, IValueConverterCF converter, bool twoWayBinding)
    {
      IBindingProvider provider = GetProviderFor(bindingSourceDescription);
      Assert.IsNotNull(provider, $"No provider available for {bindingSourceDescription}!");
      // Arguments are forwarded unchanged; the chosen provider decides the converter default and
      // the update mode.
      return provider.ProvideWinFormsBinding(bindingSourceDescription, targetPropertyName, dataSource, converter, twoWayBinding);
    }

    /// <inheritdoc />
    public BindingSourceDescription ProvideBindingSourceDescription(System.Windows.Data.Binding binding)
    {
      IBindingProvider provider = GetProviderFor(binding);
      Assert.IsNotNull(provider, $"No provider available for {binding}!");
      // The binding picks the provider again, so the description type depends on the binding
      // source: StructuredTagProxyFactory gives a structured description, IDataItemProxyProvider a
      // data item one.
      return provider.ProvideBindingSourceDescription(binding);
    }

    /// <inheritdoc />
    public BindingSourceDescription ProvideBindingSourceDescription(System.Windows.Forms.Binding binding)
    {
      IBindingProvider provider = GetProviderFor(binding);
      Assert.IsNotNull(provider, $"No provider available for {binding}!");
      return provider.ProvideBindingSourceDescription(binding);
    }
    #endregion

    #region Methods

    /// <summary>
    /// Gets the provider for the specified binding source description.
    /// </summary>
    /// <param name="bindingSourceDescription">The binding source description.</param>
    /// <returns>A provider if any available; otherwise null</returns>
    private IBindingProvider GetProviderFor(BindingSourceDescription bindingSourceDescription)
    {
      // Returns null when no provider matches; the IsSupporting methods rely on this.
      return _providers.FirstOrDefault(provider => provider.IsSupporting(bindingSourceDescription));
    }

    /// <summary>
    /// Gets the provider for the specified binding.
    /// </summary>
    /// <param name="binding">The WPF binding.</param>
    /// <returns>A provider if any available; otherwise null</returns>
    private IBindingProvider GetProviderFor(System.Windows.Data.Binding binding)
    {
      return _providers.FirstOrDefault(provider => provider.IsSupporting(binding));
    }

    /// <summary>
    /// Gets the provider for the specified binding.
    /// </summary>
    /// <param name="binding">The Windows Forms binding.</param>
    /// <returns>A provider if any available; otherwise null</returns>
    private IBindingProvider GetProviderFor(System.Windows.Forms.Binding binding)
    {
      return _providers.FirstOrDefault(provider => provider.IsSupporting(binding));
    }

    #endregion
  }
}
