/*
 * Designer view for data-source containers that, when a new designer starts, asks the root
 * designer for controller settings for the root component and applies them.
 */
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class DataSourceControllerDesignerView : DesignerViewBase
    {
        #region Constructor

        public DataSourceControllerDesignerView() { }

        #endregion

        private IDataSourceContainer container => DesignerHost.RootComponent as IDataSourceContainer;

        private DataSourceContainerRootDesigner rootDesigner => RootDesigner as DataSourceContainerRootDesigner;

        protected override bool InitNewDesigner()
        {
            // A null result ends setup with false; otherwise the same settings are applied to the
            // container and true is returned.
            var project = rootDesigner.GetControllerSettings(container, null);
            if (project == null)
                return false;
            rootDesigner.ApplyControllerSettings(null, project, container);
            return true;
        }

        protected override bool SupportsSettings => true;
    }
}
