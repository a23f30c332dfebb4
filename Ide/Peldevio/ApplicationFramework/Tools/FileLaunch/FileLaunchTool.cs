/*
 * Adds a file-launch feature to the IDE as a tool. During service registration it runs the base
 * registration first, then publishes a new FileLaunchService under the IFileLaunchService
 * contract, logging each step at debug level.
 */
using Core.Api.DI;
using log4net;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.FileLaunch
{
    [PeldevioTool]
    public class FileLaunchTool : ToolBaseIde
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(FileLaunchTool));

        protected override void Init()
        {
            Logger.Debug("Initializing");
            base.Init();
        }

        protected override void RegisterServices()
        {
            Logger.Debug("Register Services");

            base.RegisterServices();
            RegisterService<IFileLaunchService>(new FileLaunchService());
        }
    }
}
