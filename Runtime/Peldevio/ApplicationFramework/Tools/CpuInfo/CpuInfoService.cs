/*
 * Answers ICpuInfoService queries about the operating system's architecture and the number of
 * processors.
 */
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Tools.CpuInfo
{
    [PlatformFactorySimulationUsage]
    [PlatformFactory(typeof(CpuInfoService), typeof(ICpuInfoService))]
    [PlatformFactoryUsage(TargetPlatform.Windows, CpuArchitecture.All)]
    public class CpuInfoService : ICpuInfoService
    {
        public bool IsOSArchitectureWoWEmulated()
        {
            // This is true when RuntimeInformation reports X86 or X64 but the native check in
            // GetRealOSArchitecture turns that into Arm64.
            return RuntimeInformationExtensions.GetRealOSArchitecture() !=
                   RuntimeInformation.OSArchitecture;
        }

        public bool IsSingleCore()
        {
            // Environment.ProcessorCount counts logical processors, so one core with two hardware
            // threads gives 2 and the result is false.
            return Environment.ProcessorCount == 1;
        }
    }
}
