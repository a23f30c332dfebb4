using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// Converts an imported poll group name; the name is kept as written.
    /// </summary>
    public class PollingGroupsCollectionConverter : StringConverter
    {
    }
}
