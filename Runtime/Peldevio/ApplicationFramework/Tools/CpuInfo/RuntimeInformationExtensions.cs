/*
 * Works out the OS architecture, correcting an X86 or X64 report where needed.
 * GetRealOSArchitecture asks the nested ArchitectureInfo class, which calls the kernel32
 * IsWow64Process2 function for the current process. When the native machine value that call
 * reports matches the checked constant, the result is Arm64.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Tools.CpuInfo
{
    public static class RuntimeInformationExtensions
    {
        private static class ArchitectureInfo
        {
            [DllImport("kernel32.dll", SetLastError = true)]
            private static extern bool IsWow64Process2(IntPtr hProcess, out ushort processMachine,
                out ushort nativeMachine);

            public static bool IsOSArchitectureWoWEmulated()
            {
                ushort processMachine;
                ushort nativeMachine = 0;
                // The return value is not checked; if the call fails, or the system has no such
                // call, nativeMachine keeps its default of 0 and the result is false.
                try
                {
                    IsWow64Process2(Process.GetCurrentProcess().Handle, out processMachine, out nativeMachine);
                }
                catch (EntryPointNotFoundException)
                {
                }
                catch (DllNotFoundException)
                {
                }
                return nativeMachine == 0xAA64;
            }
        }

        public static Architecture GetRealOSArchitecture()
        {
            Architecture osArchitecture;
            // For X86 or X64, the native check can replace the reported value with Arm64; for
            // example, X64 on a system whose native machine value matches gives Arm64. Any other
            // architecture is returned as reported.
            switch (osArchitecture = RuntimeInformation.OSArchitecture)
            {
                case Architecture.X86:
                case Architecture.X64:
                    return ArchitectureInfo.IsOSArchitectureWoWEmulated()
                        ? Architecture.Arm64
                        : osArchitecture;
                default:
                    return osArchitecture;
            }
        }
    }
}
