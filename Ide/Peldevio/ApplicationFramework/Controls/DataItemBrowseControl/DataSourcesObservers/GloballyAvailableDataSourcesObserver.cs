using System.Collections.Generic;
using Core.Controls.Api.Bindings;
using Core.Controls.Api.Bindings.DataSources;

namespace Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers
{
    /// <summary>
    /// The data sources available everywhere in the project (the tags), not tied to one designer.
    /// </summary>
    public class GloballyAvailableDataSourcesObserver : DataSourcesObserverBase
    {
        protected override IEnumerable<IDataSource> GetDataSources(IBindingService service)
        {
            return service.GetDataSources();
        }
    }
}
