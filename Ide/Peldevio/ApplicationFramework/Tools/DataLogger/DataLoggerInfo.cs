/*
 * Wraps a project item so it can be shown as a data logger choice: it exposes the item's name,
 * which ToString also returns for list text, and a thumbnail built at the data logger thumbnail
 * size on every read of Image.
 */
using System.Windows.Media;

using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
    public class DataLoggerInfo
    {
        private readonly IProjectItem _projectItem;

        public DataLoggerInfo(IProjectItem projectItem)
        {
            _projectItem = projectItem;
        }

        public string Name
        {
            get { return _projectItem.Name; }
        }

        public ImageSource Image
        {
            get { return _projectItem.CreateThumbnailFX(ToolsIdeConstants.DataLoggerThumbnailWidth, ToolsIdeConstants.DataLoggerThumbnailHeight); }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
