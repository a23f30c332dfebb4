using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Devices.Api.LED;

namespace Peldevio.ApplicationFramework.Tools.Leds
{
	/// <summary>
	/// Registers the LED device the LED manager's LEDs set.
	/// </summary>
	[PeldevioToolAttribute]
	public class LedToolCF : ToolBase
	{
		protected override void Init()
		{
			base.Init();
			this.Name = "LedCF";
		}

		/// <summary>
		/// register services to globals object
		/// </summary>
		protected override void RegisterServices()
		{
			base.RegisterServices();
			base.RegisterService<ILedDevice>(new LedDevice());
		}
	}
}
