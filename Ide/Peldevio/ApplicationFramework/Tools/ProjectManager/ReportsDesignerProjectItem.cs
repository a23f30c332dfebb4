using Peldevio.ApplicationFramework.Tools.Reporting;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The project item of the reports designer.
    /// </summary>
    public class ReportsDesignerProjectItem : DesignerProjectItem
    {
        public ReportsDesignerProjectItem()
        {
        }

        public ReportsDesignerProjectItem(string name)
            : base(name, typeof(Reports))
        {
        }
    }
}
