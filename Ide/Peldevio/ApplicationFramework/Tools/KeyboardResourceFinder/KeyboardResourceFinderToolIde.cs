/*
 * A tool that runs the base service registration first and then registers a new
 * KeyboardResourceFinderService as the IKeyboardResourceFinderService implementation.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.KeyboardResourceFinder
{
    [PeldevioTool]
    public class KeyboardResourceFinderToolIde : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<IKeyboardResourceFinderService>(new KeyboardResourceFinderService());
        }
    }
}
