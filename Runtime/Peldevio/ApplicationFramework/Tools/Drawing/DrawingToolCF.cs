/*
 * Tool that keeps the base service registrations and then adds a DrawingServiceCF registered as
 * IDrawingServiceCF.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Tools.Drawing
{
    public class DrawingToolCF : ToolBase
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            base.RegisterService(new DrawingServiceCF() as IDrawingServiceCF);
        }
    }
}
