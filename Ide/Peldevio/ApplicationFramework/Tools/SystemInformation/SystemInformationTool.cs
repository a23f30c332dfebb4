/*
 * Supplies system information values for a virtual screen. CPU load comes from a lazily created
 * Windows total-processor performance counter, while temperature, serial number and total memory
 * are fixed values. Available memory is derived from the current process's private memory. The
 * tool is declared dependent on ScreenManagerTool.
 */
using System;
using System.Diagnostics;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Tools.Screen;
using System.Net.NetworkInformation;
using Core.Api.Tools;

using log4net;
using Microsoft.Win32;

namespace Peldevio.ApplicationFramework.Tools.SystemInformation
{
    [DependentUpon(typeof(ScreenManagerTool))]
    public class SystemInformationTool : SystemInformationToolCF
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SystemInformationTool));

        private PerformanceCounter _performanceCounter;
        private PerformanceCounter performanceCounter
        {
            get
            {
                // A failed creation leaves the field null, so creation is attempted again on every
                // access and each failure is logged.
                if (_performanceCounter == null)
                {
                    try
                    {
                        // The last argument opens the counter read-only.
                        _performanceCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total", true);
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Error creating PerformanceCounter object", ex);
                    }
                }

                return _performanceCounter;
            }
        }

        /// <summary>
        /// Returns 0 when no counter could be created. The cast to ushort drops the fractional part
        /// of the counter value.
        /// </summary>
        protected override ushort CPULoad
        {
            get
            {
                if (performanceCounter == null)
                    return 0;
                else
                    return (ushort)performanceCounter.NextValue();
            }
        }

        protected override short InternalTemperature
        {
            get
            {
                return 0;
            }
        }

        protected override String SerialNumber
        {
            get
            {
                return "VIRTUAL SCREEN";
            }
        }

        protected override Int32 ApplicationMemoryAvailable
        {
            get
            {
                // Division binds tighter than subtraction, so this is 128 - (used bytes / 1048576)
                // in integer arithmetic; for example, 52,428,800 bytes gives 128 - 50 = 78.
                return (Int32)(this.ApplicationMemoryTotal - ApplicationMemoryUsed / (1024 * 1024));
            }
        }

        protected override Int32 ApplicationMemoryTotal
        {
            get
            {
                return 128;
            }
        }

        private long ApplicationMemoryUsed
        {
            get
            {
                using (Process p = Process.GetCurrentProcess())
                {
                    // Private memory of the current process in bytes; the Process object is
                    // disposed after the read.
                    return p.PrivateMemorySize64;
                }
            }
        }

    }

}
