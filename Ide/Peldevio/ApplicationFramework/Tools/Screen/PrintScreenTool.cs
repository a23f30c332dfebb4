/*
 * Builds the print screen service from a new BitmapHelper and lazily read system settings, and
 * lets the action service take the service's actions.
 */
using Core.Api.DI;
using PeldevioDesignerProperties = Core.Controls.Api.Designer.PeldevioDesignerProperties;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Action = System.Action;
using Cursor = System.Windows.Input.Cursor;

namespace Peldevio.ApplicationFramework.Tools.Screen
{
    /// <summary>
    /// Registers the print screen service and exposes its actions to the action service at runtime.
    /// </summary>
    [PeldevioTool]
    public class PrintScreenTool : ToolBase
    {
        protected override void Init()
        {
            base.Init();
            Name = "PrintScreenTool";

            // Skip in design mode
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            var actionService = GetService<IActionService>();
            // The actions come from the IPrintScreenService interface type, not from the
            // registered instance.
            actionService.AddActionTypeFromTool(typeof(IPrintScreenService));
        }

        protected override void RegisterServices()
        {
            // The global SystemSettings are read only when the Lazy value is first used, not while
            // services are registered.
            RegisterService<IPrintScreenService>(new PrintScreenService(new Peldevio.ApplicationFramework.Common.Graphics.BitmapHelper(), new System.Lazy<ISystemSettings>(() => Peldevio.ApplicationFramework.Common.Runtime.GlobalsBase.Instance.SystemSettings)));
        }
    }
}
