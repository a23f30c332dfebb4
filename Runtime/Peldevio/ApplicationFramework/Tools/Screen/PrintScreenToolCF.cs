/*
 * Tool named "PrintScreen" that registers a new PrintScreenServiceCF, built with its default
 * settings, as the IPrintScreenService.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Screen
{
    public class PrintScreenToolCF : ToolBase
    {
        protected override void Init()
        {
            base.Init();
            base.Name = "PrintScreen";
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            base.RegisterService<IPrintScreenService>(new PrintScreenServiceCF());
        }
    }
}
