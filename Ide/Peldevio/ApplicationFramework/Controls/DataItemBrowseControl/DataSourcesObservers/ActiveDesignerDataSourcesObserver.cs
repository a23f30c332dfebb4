using System.Collections.Generic;
using System.ComponentModel.Design;
using Core.Api.Service;
using Core.Controls.Api.Bindings;
using Core.Controls.Api.Bindings.DataSources;

namespace Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers
{
    /// <summary>
    /// The data sources of the active designer (its local properties besides the tags); the global
    /// ones while no designer is active.
    /// </summary>
    public class ActiveDesignerDataSourcesObserver : DataSourcesObserverBase
    {
        protected override IEnumerable<IDataSource> GetDataSources(IBindingService service)
        {
            var designer = ServiceContainerCF.GetServiceSafe<IDesignerEventService>()?.ActiveDesigner;
            return designer == null ? service.GetDataSources() : service.GetDataSourcesForDesigner(designer);
        }
    }
}
