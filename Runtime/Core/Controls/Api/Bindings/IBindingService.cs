/*
 * Central binding contract. Binding providers and data source providers are registered with it. It
 * exposes the same support checks and conversions as IBindingProvider, plus enumeration of data
 * sources and a DataSourceChanged event. Callers can therefore work against this one service
 * rather than against individual providers.
 */
namespace Core.Controls.Api.Bindings
{
#region

using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using DataSources;

using BindingProviders;
using System.Windows.Data;
using PropertyBinders;

#endregion

public interface IBindingService
{
    void RegisterBindingProvider(IBindingProvider bindingProvider);

    bool IsSupporting(BindingSourceDescription bindingSourceDescription);
    bool IsSupporting(System.Windows.Data.Binding binding);
    bool IsSupporting(System.Windows.Forms.Binding binding);
    
    System.Windows.Data.Binding ProvideWpfBinding(BindingSourceDescription bindingSourceDescription);
    System.Windows.Forms.Binding ProvideWinFormsBinding(
        BindingSourceDescription bindingSourceDescription, 
        string targetPropertyName, 
        object dataSource, 
        IValueConverterCF converter, 
        bool twoWayBinding);

    BindingSourceDescription ProvideBindingSourceDescription(System.Windows.Data.Binding binding);
    BindingSourceDescription ProvideBindingSourceDescription(System.Windows.Forms.Binding binding);

    event EventHandler DataSourceChanged;

    void RegisterDataSourceProvider(IDataSourceProvider dataSourceProvider);

    /// <summary>
    /// Each of these returns a sequence of IDataSource, while the matching IDataSourceProvider
    /// method returns a single source per call.
    /// </summary>
    IEnumerable<IDataSource> GetDataSourcesForDesigner(IDesignerHost designer);
    IEnumerable<IDataSource> GetDataSources();
    IEnumerable<IDataSource> GetArrayDataSources();
}

}
