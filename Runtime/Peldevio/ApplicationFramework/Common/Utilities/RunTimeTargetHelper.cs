using System;
#if WindowsCE
using Microsoft.WindowsCE.Forms;
using OpenNETCF.Windows.Forms;
#endif


using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public static class RunTimeTargetHelper
    {
        /// <summary>
        /// Bulunduğumuz platform
        /// </summary>
        public static TargetPlatform Platform
        {
            get
            {
                return Environment.OSVersion.Platform == System.PlatformID.WinCE
                    ? TargetPlatform.WindowsCE : TargetPlatform.Win32;
            }
        }

        public static TargetPlatformVersion Version
        {
            get
            {
                if (PeldevioApplication.IsWinCEPlatform)
                {
                    if (Environment.OSVersion.Version.Major < 8)
                        return TargetPlatformVersion.CE6;
                    else
                        return TargetPlatformVersion.CE8;
                }
                else
                    return TargetPlatformVersion.NotApplicable;
            }
        }
    }
}
