/*
 * Translates between data-item binding source descriptions and concrete WPF or Windows Forms
 * bindings, in both directions. WPF bindings take the item's full name inside parentheses followed
 * by ".Value" as their path, with the proxy factory as source. Windows Forms bindings wrap the
 * item's proxy directly. Reading a description back out of a binding reverses these formats: a
 * regular expression parses the WPF path, and the Windows Forms proxy supplies its full name.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Data;
using Core.Controls.Api.Bindings;
using Core.Controls.Api.Bindings.BindingProviders;
using Core.Controls.Api.Bindings.DataSources;
using Core.Controls.Api.Bindings.PropertyBinders;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Bindings.Private
{
  /// <summary>
  /// Handles bindings to single data items.
  /// </summary>
  public class DataItemBindingProvider : IBindingProvider
  {
    #region Init

    /// <summary>
    /// Constructor
    /// </summary>
    public DataItemBindingProvider()
    {
    }

    #endregion

    #region IBindingProvider Members

    /// <inheritdoc />
    public bool IsSupporting(BindingSourceDescription bindingSourceDescription)
    {
      // Only the exact description type is accepted, so structured descriptions are left to other
      // providers.
      return bindingSourceDescription is DataItemBindingSourceDescription;
    }

    /// <inheritdoc />
    public bool IsSupporting(System.Windows.Data.Binding binding)
    {
      if (binding == null)
        return false;
      // The source may be any proxy provider, not just the factory instance that ProvideWpfBinding
      // sets.
      if (!(binding.Source is IDataItemProxyProvider))
        return false;
      // A path such as "(Tags.Speed).Value" passes; a path without the parenthesised prefix and
      // ".Value" suffix yields an empty string and is rejected.
      return !string.IsNullOrEmpty(GetDataItemAsString(binding));
    }

    /// <inheritdoc />
    public bool IsSupporting(System.Windows.Forms.Binding binding)
    {
      if (binding == null)
        return false;
      return binding.DataSource is IDataItemProxy;
    }

    /// <inheritdoc />
    public System.Windows.Data.Binding ProvideWpfBinding(BindingSourceDescription bindingSourceDescription)
    {
      Assert.IsType<DataItemBindingSourceDescription>(bindingSourceDescription);
      // Builds a path like "(Tags.Speed).Value", so WPF resolves the parenthesised name against
      // the factory and then reads Value from the resulting proxy.
      return new System.Windows.Data.Binding($"({bindingSourceDescription.FullName}).Value")
      {
        Source = DataItemProxyFactory.Instance,
        Converter = new VariantValueConverter()
      };
    }

    /// <inheritdoc />
    public System.Windows.Forms.Binding ProvideWinFormsBinding(BindingSourceDescription bindingSourceDescription, string targetPropertyName, object dataSource, IValueConverterCF converter, bool twoWayBinding)
    {
      Assert.IsType<DataItemBindingSourceDescription>(bindingSourceDescription);
      DataItemProxy itemProxy = DataItemProxyFactory.Instance.GetProxy(bindingSourceDescription.FullName);
      if (converter == null)
        converter = new VariantValueConverterCF();
      // The ".Value" path is used only when the proxy has values; otherwise the proxy itself is
      // bound. Two-way bindings push changes back on every property change, while one-way bindings
      // never update the source.
      return new DynamicBinding(targetPropertyName, itemProxy, (itemProxy.Values.Length > 0) ? ".Value" : "", true, (twoWayBinding ? System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged : System.Windows.Forms.DataSourceUpdateMode.Never), converter);
    }

    /// <inheritdoc />
    public BindingSourceDescription ProvideBindingSourceDescription(System.Windows.Data.Binding binding)
    {
      Assert.IsTrue(IsSupporting(binding), $"This binding provider doesn't support binding '{binding}'!");

      // This is safe to call here because the assertion has already confirmed that the path
      // matches the expected pattern.
      string dataItemString = GetDataItemAsString(binding);
      // Drops everything up to the first dot, so "Tags.Line1.Speed" becomes "Line1.Speed". With no
      // dot, IndexOf returns -1, so Substring(0) keeps the whole string.
      return DataItemBindingSourceDescription.Create(dataItemString.Substring(dataItemString.IndexOf('.') + 1));
    }

    /// <inheritdoc />
    public BindingSourceDescription ProvideBindingSourceDescription(System.Windows.Forms.Binding binding)
    {
      Assert.IsTrue(IsSupporting(binding), $"This binding provider doesn't support binding '{binding}'!");
      // The Windows Forms binding's data source is the proxy itself, so its full name is used
      // unchanged, with no path parsing.
      return DataItemBindingSourceDescription.CreateFromFullName(((IDataItemProxy)binding.DataSource).FullName);
    }

    private static string GetDataItemAsString(System.Windows.Data.Binding binding)
    {
      Match match = _reDataItem.Match(binding.Path.Path);
      // An unmatched path returns an empty string rather than null, which the IsSupporting check
      // depends on.
      return match.Success ? match.Groups[1].Value : string.Empty;
    }

    /// <summary>
    /// Group 1 captures word characters, '$' and '.' inside the leading parentheses. The dot before
    /// "Value" is unescaped, so it matches any character.
    /// </summary>
    private static readonly Regex _reDataItem = new Regex(@"^\(([\w_$.]*)\)*?.Value$", RegexOptions.Singleline);

    #endregion
  }
}
