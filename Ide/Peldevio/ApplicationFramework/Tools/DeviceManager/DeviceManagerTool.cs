#region using


using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.DI;
using Peldevio.ApplicationFramework.Interfaces;

#endregion

namespace Peldevio.ApplicationFramework.Tools.DeviceManager
{
    /// <summary>
    /// The devicemanager neotool.
    /// </summary>
    [PeldevioTool]
    public class DeviceManagerTool : ToolBaseIde
    {
        #region C'Tors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceManagerTool"/> class.
        /// </summary>
        public DeviceManagerTool()
        {
            // The tool name is taken from the class name, so renaming the class changes it.
            Name = nameof (DeviceManagerTool);
        }

        #endregion

        #region Implementation of ToolBase

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// Registers the services.
        /// </summary>
        protected override void RegisterServices()
        {
            // Each tool instance registers its own service, so state such as the cached device is
            // per tool.
            RegisterService<IDeviceManagerService>(new DeviceManagerService());
        }
        #endregion

    }

}
