/*
 * Registers a DrawingServiceFX as the IDrawingServiceCF service when the tool registers its
 * services, after the base registrations have run.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Drawing
{
    public class DrawingTool : ToolBase
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();

            base.RegisterService<IDrawingServiceCF>(new DrawingServiceFX());
        }
    }
}
