/*
 * Converts between structured-tag binding source descriptions and WPF or Windows Forms bindings.
 * The WPF path is the bare full name in parentheses, with the structured tag proxy factory as its
 * source and no converter. Reading a description back out strips the parentheses. For Windows
 * Forms, a proxy from the same factory is wrapped with no sub-path. Recognizing a Windows Forms
 * binding, however, checks for a data-item proxy, and the description it builds is a data-item
 * one.
 */
using System;
using System.Windows.Data;
using Core.Controls.Api.Bindings;
using Core.Controls.Api.Bindings.BindingProviders;
using Core.Controls.Api.Bindings.DataSources;
using Core.Controls.Api.Bindings.PropertyBinders;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Proxies;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Bindings.Private
{
  /// <summary>
  /// Handles bindings to structured data items.
  /// </summary>
  public class StructuredTagBindingProvider : IBindingProvider
  {
    #region Init

    /// <summary>
    /// Constructor
    /// </summary>
    public StructuredTagBindingProvider()
    {
    }
    #endregion

    #region IBindingProvider Members

    /// <inheritdoc />
    public bool IsSupporting(BindingSourceDescription bindingSourceDescription)
    {
      // Only structured descriptions are accepted; data-item descriptions are handled by the
      // data-item provider.
      return bindingSourceDescription is StructuredBindingSourceDescription;
    }

    /// <inheritdoc />
    public bool IsSupporting(System.Windows.Data.Binding binding)
    {
      if (binding == null)
        return false;
      // Unlike the data-item provider, this requires a StructuredTagProxyFactory source rather
      // than any proxy provider.
      if (!(binding.Source is StructuredTagProxyFactory))
        return false;
      // Every parenthesis is removed before the emptiness check, so a path of "()" counts as
      // unsupported.
      return !String.IsNullOrEmpty(binding.Path.Path.Replace("(", String.Empty).Replace(")", String.Empty));
    }

    /// <inheritdoc />
    public bool IsSupporting(System.Windows.Forms.Binding binding)
    {
      // Needed for ColumnStyle in WinForms
      if (binding == null)
        return false;
      // This is the same test the data-item provider uses. TagBindingProvider queries this
      // provider first, so these Windows Forms bindings resolve here.
      return binding.DataSource is IDataItemProxy;
    }

    /// <inheritdoc />
    public System.Windows.Data.Binding ProvideWpfBinding(BindingSourceDescription bindingSourceDescription)
    {
      Assert.IsType<StructuredBindingSourceDescription>(bindingSourceDescription);
      // No ".Value" suffix is added: WPF binds to the proxy object itself, so the whole structure
      // is passed on unconverted.
      return new System.Windows.Data.Binding($"({bindingSourceDescription.FullName})")
      {
        Source = StructuredTagProxyFactory.Instance,
        Converter = null,
      };
    }

    /// <inheritdoc />
    public System.Windows.Forms.Binding ProvideWinFormsBinding(BindingSourceDescription bindingSourceDescription, string targetPropertyName, object dataSource, IValueConverterCF converter, bool twoWayBinding)
    {
      Assert.IsType<StructuredBindingSourceDescription>(bindingSourceDescription);
      IStructuredTagProxy itemProxy = StructuredTagProxyFactory.Instance.GetProxy(bindingSourceDescription.FullName);
      // The binding has no sub-path and never writes back to the source. The converter and
      // twoWayBinding arguments are ignored.
      return new DynamicBinding(targetPropertyName, itemProxy, null, true, System.Windows.Forms.DataSourceUpdateMode.Never, null)
      {
        Converter = null,
      };
    }

    /// <inheritdoc />
    public BindingSourceDescription ProvideBindingSourceDescription(System.Windows.Data.Binding binding)
    {
      Assert.IsTrue(IsSupporting(binding), $"This binding provider doesn't support binding '{binding}'!");
      // "(Plant.Motor)" becomes "Plant.Motor". Any parentheses inside the name are removed as
      // well.
      return new StructuredBindingSourceDescription(binding.Path.Path.Replace("(", String.Empty).Replace(")", String.Empty));
    }

    /// <inheritdoc />
    public BindingSourceDescription ProvideBindingSourceDescription(System.Windows.Forms.Binding binding)
    {
      Assert.IsTrue(IsSupporting(binding), $"This binding provider doesn't support binding '{binding}'!");
      // The result is a data-item description built from the proxy's full name, not a structured
      // one.
      return DataItemBindingSourceDescription.CreateFromFullName(((IDataItemProxy)binding.DataSource).FullName);
    }   
    #endregion
  }
}
