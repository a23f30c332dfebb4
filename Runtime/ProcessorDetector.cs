/*
 * Maps the running operating system to a CpuArchitecture value. On Windows CE it calls the native
 * GetSystemInfo from coredll.dll, which fills structs laid out to match the native structure, and
 * reads the architecture word and the processor level. Every other platform falls back to X86.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Core.Api.DI.PlatformFactory;

/// <summary>
/// Resolver of the CpuArchitecture
/// </summary>
internal static class ProcessorDetector
{
  [DllImport("coredll.dll", SetLastError = true)]
  [SuppressMessage("Microsoft.Security", "CA5122:PInvokesShouldNotBeSafeCriticalFxCopRule")]
  private static extern void GetSystemInfo(ref SystemInfo lpSystemInfo);

  /// <summary>
  /// Resolve cpu architecture from os platform.
  /// </summary>
  /// <param name="targetPlatform">The target platform.</param>
  /// <returns>
  /// resolved CPU Architecture for specific platform
  /// </returns>
  public static CpuArchitecture GetCpuArchitecture(PlatformID targetPlatform)
  {
    CpuArchitecture resolvedCpuArchitecture;
    switch (targetPlatform)
    {
      case PlatformID.WinCE:
        {
          var info = new SystemInfo();
          GetSystemInfo(ref info);

          // Any non-ARM processor is reported as X86; for ARM, processor level 4 gives Armv4 and
          // any other level, for example 5, gives Armv4i.
          if (info.OemInfo.ProcessorDetails.architecture != (ushort)ProcessorArchitecture.Arm)
          {
            resolvedCpuArchitecture = CpuArchitecture.X86;
          }
          else if (info.ProcessorLevel == 4)
          {
            resolvedCpuArchitecture = CpuArchitecture.Armv4;
          }
          else
          {
            resolvedCpuArchitecture = CpuArchitecture.Armv4i;
          }

          break;
        }

      default:
        {
          resolvedCpuArchitecture = CpuArchitecture.Unknown;
          break;
        }
    }

    // Unknown is never returned, because the default branch's value is replaced by X86 here.
    if (resolvedCpuArchitecture == CpuArchitecture.Unknown)
    {
      resolvedCpuArchitecture = CpuArchitecture.X86;
    }

    return resolvedCpuArchitecture;
  }

  private enum ProcessorArchitecture : ushort
  {
    Intel = 0,
    Mips = 1,
    Alpha = 2,
    Ppc = 3,
    Shx = 4,
    Arm = 5,
    Ia64 = 6,
    Alpha64 = 7,
    Unknown = 0xFFFF,
  }

  /// <summary>
  /// Field order and sizes must match the native structure exactly, because the marshaller fills it
  /// by position; reordering would corrupt every later field.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  private struct SystemInfo
  {
    public OemInfoUnion OemInfo;

    public uint PageSize;

    public IntPtr MinimumApplicationAddress;

    public IntPtr MaximumApplicationAddress;

    public uint ActiveProcessorMask;

    public uint NumberOfProcessors;

    public uint ProcessorType;

    public uint AllocationGranularity;

    public ushort ProcessorLevel;

    public ushort ProcessorRevision;
  }

  /// <summary>
  /// Both fields start at offset 0, so ProcessorDetails reads the same four bytes as OemId, split
  /// into two 16-bit halves.
  /// </summary>
  [StructLayout(LayoutKind.Explicit)]
  private struct OemInfoUnion
  {
    [FieldOffset(0)]
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    public uint OemId;

    [FieldOffset(0)]
    public ProcessorInfo ProcessorDetails;
  }

  private struct ProcessorInfo
  {
    public ushort architecture;

    public ushort reserved;
  }
}
