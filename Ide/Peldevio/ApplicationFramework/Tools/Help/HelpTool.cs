/*
 * Provides the IDE's help tool, which logs its start-up and registers a help system service before
 * the base class registers its own services.
 */
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.Help;
using log4net;
using Core.Api.Tools;
using Core.Api.DI;

namespace Peldevio.ApplicationFramework.Tools.Help
{
    [PeldevioTool]
    public class HelpTool : ToolBaseIde
    {
        private static readonly ILog s_logger = LogManager.GetLogger(typeof(HelpTool));

        protected override void Init()
        {
            s_logger.Debug("Initializing the Help Tool");
            base.Init();
        }

        protected override void RegisterServices()
        {
            s_logger.Debug("Registering Help services.");
            // The help system service is created right here, when services are registered, not
            // through a factory.
            base.RegisterService<IHelpSystemService>(new HelpSystemService());
            base.RegisterServices();
        }
    }
}
