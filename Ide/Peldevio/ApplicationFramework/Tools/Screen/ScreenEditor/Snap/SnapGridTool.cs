/*
 * Registers a tool named Standard.SnapGridTool which, during service registration, creates a
 * SnapManagerGlobal and publishes it as the ISnapServiceGlobal service after the base
 * registrations.
 */
using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    [Core.Api.DI.PeldevioToolAttribute]
    public class SnapGridTool : ToolBaseIde
    {
        public SnapGridTool()
        {
            Name = "Standard.SnapGridTool";
        }

        protected override void RegisterServices()
        {
            // A new manager is created on each call and kept in the field.
            snapManagerGlobal = new SnapManagerGlobal();
            base.RegisterServices();
            base.RegisterService<ISnapServiceGlobal>(snapManagerGlobal);
        }

        private SnapManagerGlobal snapManagerGlobal;
    }
}
