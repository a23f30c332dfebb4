using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.Tools.UpdateManager
{
    /// <summary>
    /// The update manager tool; the controller manager and the registration are set up after it.
    /// </summary>
    [PeldevioTool]
    public class UpdateManager : ToolBaseIde
    {
    }
}
