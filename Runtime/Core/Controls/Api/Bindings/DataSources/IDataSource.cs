/*
 * A named, observable list of binding source descriptions; IsAddSupported reports whether AddNew,
 * with an optional name, may add one.
 */
namespace Core.Controls.Api.Bindings.DataSources
{
#region

using System.Collections.ObjectModel;

#endregion

public interface IDataSource
{
	string Name { get; }
	bool IsDefault { get; }
    bool IsAddSupported { get; }

	ObservableCollection<BindingSourceDescription> Items { get; }

	BindingSourceDescription AddNew(string name = null);
}

}
