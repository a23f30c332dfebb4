/*
 * Concrete mouse up/down filter that adds nothing to its base and is attributed for Windows on
 * every CPU architecture.
 */
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Controls.Screen.Momentary.MessageFilters
{
	[PlatformFactory(typeof(MouseUpDownMessageFilterCF), typeof(MouseUpDownMessageFilterBase), null, 0)]
	[PlatformFactoryUsage(TargetPlatform.Windows, CpuArchitecture.All)]
	public class MouseUpDownMessageFilterCF : MouseUpDownMessageFilterBase
	{
	}
}
