/*
 * An IDE tool that runs the base registrations, then registers the screen object decorator service
 * through a factory delegate instead of a built instance.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.DI;

namespace Peldevio.ApplicationFramework.Tools.ScreenObjectDecorator
{
    [PeldevioTool]
    public class ScreenObjectDecoratorTool : ToolBaseIde
    {
        #region Methods

        protected override void RegisterServices()
        {
            base.RegisterServices();
            this.RegisterServiceLazy<IScreenObjectDecoratorService>(() => new ScreenObjectDecoratorService());
        }

        #endregion
    }
}
