/*
 * Resolves the data type behind a tag binding by looking up the tag's data-item proxy and reading
 * its Type. It accepts either a WPF binding or a data-item binding source description. For a
 * binding, the proxy provider comes from the binding's source and the name is cut out of the
 * parenthesised part of its path. For a description, the provider given to the constructor is
 * used. Any exception, or an unknown tag, yields false with a null type.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Bindings;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Bindings
{
  /// <summary>
  /// Tag binding provider for tag bindings.
  /// </summary>
  public class TagBindingSourceDescriptionProviderWpf : IBindingSourceDescriptionProviderWpf
  {
    #region Fields
    /// <summary>
    /// This provider is used only for descriptions; bindings carry their own provider in Source.
    /// </summary>
    private readonly IDataItemProxyProvider _dataItemProxyProvider;
    #endregion

    #region Init

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="dataItemProxyProvider">The data item tag factory <see cref="IDataItemProxyProvider"/>.</param>
    public TagBindingSourceDescriptionProviderWpf(IDataItemProxyProvider dataItemProxyProvider)
    {
      _dataItemProxyProvider = dataItemProxyProvider;
    }
    #endregion

    #region IBindingSourceDescriptionProviderWpf Members

    /// <inheritdoc />
    public bool TryGetTypeOfSource(System.Windows.Data.Binding binding, DependencyObject target, out Type type)
    {
      type = null;

      try
      {
        IDataItemProxyProvider dataItemProxyProvider = binding.Source as IDataItemProxyProvider;
        if (dataItemProxyProvider != null)
        { // The corresponding DataItem string is stored in Binding.Path.Path (Msdn: http://msdn.microsoft.com/de-de/library/system.windows.data.binding.path.aspx ). 
          // Sadly we need excatly this string for getting the DataType of the tag. 
          IDataItemProxyProvider dataItemTagProvider = (IDataItemProxyProvider)binding.Source;
          // The length argument is the index of ')' minus one, which gives exactly the text
          // between the parentheses when '(' is the first character. For example, "(A.B).Value"
          // has ')' at 4, so Substring(1, 3) returns "A.B".
          string dataItemString = binding.Path.Path.Substring(binding.Path.Path.IndexOf('(') + 1, binding.Path.Path.IndexOf(')') - 1);
          IDataItemProxy dataItem = dataItemTagProvider[dataItemString];
          // If the provider returns null for this name, the method falls through to false.
          if (dataItem != null)
          {
            type = dataItem.Type;
            return true;
          }
        }
      }
      catch (Exception)
      {
      }
      // Reached for sources that are not proxy providers, for unknown tags, and after any
      // exception swallowed above.
      return false;
    }

    /// <inheritdoc />
    public bool TryGetTypeOfSource(BindingSourceDescription bindingSourceDescription, DependencyObject target, out Type type)
    {
      type = null;

      try
      {
        DataItemBindingSourceDescription dataItemBindingSourceDescription = bindingSourceDescription as DataItemBindingSourceDescription;
        if (dataItemBindingSourceDescription != null)
        {
          // The full name is used directly as the indexer key, with no path parsing.
          IDataItemProxy dataItem = _dataItemProxyProvider[bindingSourceDescription.FullName];
          if (dataItem != null)
          {
            type = dataItem.Type;
            return true;
          }
        }
      }
      catch (Exception)
      {
      }
      return false;
    }
    #endregion
  }
}
