/*
 * Registers an empty sealed class with the platform factory as its own service type, for Windows
 * CE on all architectures.
 */
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Tools.InProcess;

namespace Peldevio.ApplicationFramework.Tools.InProcess
{
	[PlatformFactory(typeof(InProcessReferencedFilesCF), typeof(InProcessReferencedFilesCF))]
	[PlatformFactoryUsage(TargetPlatform.WindowsCE, CpuArchitecture.All)]
	public sealed class InProcessReferencedFilesCF
	{
    }
}
