/*
 * Provides CPU information for the Windows CE target, registered by the platform factory
 * attributes as ICpuInfoService for every CPU architecture.
 */
namespace Peldevio.ApplicationFramework.Tools.CpuInfo
{
  using System;
  using System.Windows.Forms;
  using Peldevio.ApplicationFramework.Common.Utilities;
  using Peldevio.ApplicationFramework.Interfaces;
  using Core.Api.DI.PlatformFactory;
  using Core.Api.Platform;
  using Core.Api.Service;

  [PlatformFactory(typeof(CpuInfoServiceCF), typeof(ICpuInfoService))]
  [PlatformFactoryUsage(TargetPlatform.WindowsCE, CpuArchitecture.All)]
  public class CpuInfoServiceCF : ICpuInfoService
  {
    public bool IsOSArchitectureWoWEmulated()
    {
      return false;
    }

    /// <summary>
    /// On the desktop target version, single core means the native API reports exactly one
    /// processor; on other versions the Windows CE platform flag is returned as is.
    /// </summary>
    public bool IsSingleCore()
    {
      if (RunTimeTargetHelper.Version == TargetPlatformVersion.Desktop)
      {
        return (NativeAPI.GetTotalProcessors() == 1);
      }
      else
      {
        return PeldevioApplication.IsWinCEPlatform;
      }
    }

    private static INativeAPI NativeAPI
    {
      get
      {
        return ServiceContainerCF.GetService<INativeAPI>();
      }
    }
  }
}
