/*
 * A group item for screens that adds nothing to ProjectGroupItem beyond its distinct type.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Data
{
    public class ProjectScreenGroupItem : ProjectGroupItem
    {
        public ProjectScreenGroupItem()
        {
        }
        public ProjectScreenGroupItem(string name) : base(name)
        {
        }
    }
}
