using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The project item of a controller (a data source container designer).
    /// </summary>
    public class ControllerProjectItem : DesignerProjectItem
    {
        public ControllerProjectItem()
        {
        }

        public ControllerProjectItem(string name)
            : base(name, typeof(DataSourceContainer))
        {
        }

        /// <summary>
        /// False only when the controller is loaded and its driver is not; a controller not read
        /// yet is not reported.
        /// </summary>
        internal bool IsDriverLoaded => (ContainedObject as IDataSourceContainer)?.IsDriverLoaded ?? true;
    }
}
