/*
 * Tool that names itself DeviceManagerCF and registers the device manager service, created lazily
 * in the designer and immediately otherwise.
 */
using Core.Api.DI;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DeviceManager
{
	/// <summary>
	/// Tool class for DeviceManagerCF
	/// </summary>
	[PeldevioToolAttribute]
	public class DeviceManagerToolCF : ToolBase
	{
		public DeviceManagerToolCF()
		{

		}

		protected override void Init()
		{
			base.Init();
			this.Name = "DeviceManagerCF";
		}

		/// <summary>
		/// register services to globals object
		/// </summary>
		protected override void RegisterServices()
		{
			base.RegisterServices();
			var inDesigner = PeldevioDesignerProperties.IsInDesignMode;
			// inDesigner is also the asyncDeviceLoading argument, so in the designer devices load
			// on a background task, while at run time they load synchronously before registration.
			if (inDesigner)
				base.RegisterServiceLazy<IDeviceManagerServiceCF>(() => new DeviceManagerServiceCF(inDesigner));
			else
				base.RegisterService<IDeviceManagerServiceCF>(new DeviceManagerServiceCF(inDesigner));
		}
	}
}
