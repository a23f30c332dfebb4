using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Ribbon
{
  public partial class RibbonTool
  {
    /// <summary>
    /// The cache behind the selectionService property.
    /// </summary>
    private IGlobalSelectionService m_globalSelectionService;
  }
}
