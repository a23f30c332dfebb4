using System.ComponentModel;
using System.Drawing;
namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration
{
    /// <summary>
    /// Type converter for <see cref="Font" /> settings so that the sub-properties are
    /// expandable in the Project Manager.
    /// </summary>
    public class FontSettingsTypeConverter : ExpandableObjectConverter
    {
    }
}
