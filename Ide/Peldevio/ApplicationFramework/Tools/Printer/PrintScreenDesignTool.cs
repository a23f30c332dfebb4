/*
 * Registers a tool whose initialization first runs the base setup, then sets the tool's name and
 * adds the print-screen service's action type to the action service.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Printer
{
    [PeldevioTool]
    public class PrintScreenDesignTool : ToolBaseIde
    {
        protected override void Init()
        {
            base.Init();

            this.Name = "PrintScreenDesignTool";
            this.GetService<IActionService>().AddActionTypeFromTool(typeof(IPrintScreenService));
        }
    }
}
