/*
 * Supplies data sources, optionally for a designer host or as arrays, and raises
 * DataSourceChanged.
 */
namespace Core.Controls.Api.Bindings.DataSources
{
using System;
using System.ComponentModel.Design;

public interface IDataSourceProvider
{
    event EventHandler DataSourceChanged;

	IDataSource ProvideDataSource(IDesignerHost designer);
	IDataSource ProvideDataSource();
	IDataSource ProvideArrayDataSource();
}

}
