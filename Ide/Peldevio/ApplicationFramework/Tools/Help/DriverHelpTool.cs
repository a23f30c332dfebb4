/*
 * Exports an IDE tool through MEF as an ITool, whose service registration adds a factory for the
 * driver help service after the base class registrations.
 */
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.Tools;

namespace Peldevio.ApplicationFramework.Tools.Help
{
    [Export(typeof(ITool))]
    internal sealed class DriverHelpTool : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterServiceLazy<IDriverHelpService>(() => new DriverHelpService());
        }
    }
}
