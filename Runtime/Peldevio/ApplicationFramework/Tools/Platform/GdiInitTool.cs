/*
 * On initialization, opens the machine-wide Software\Microsoft\Windows\CurrentVersion\Run registry
 * key for writing and uses the running executable's path as the value name. It adds that entry
 * when GlobalsBase.IsCompiledForCE is set and removes it otherwise. The path first goes through
 * GetRealPath, which swaps its drive root for the device name that QueryDosDevice reports.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Platform
{
    public class GdiInitTool : ToolBase
    {
        protected override void Init()
        {
            base.Init();
            RegistryKey autorun = Registry.LocalMachine.OpenSubKey(@"Software")?.OpenSubKey(@"Microsoft");
            autorun = autorun?.OpenSubKey(@"Windows");
            autorun = autorun?.OpenSubKey(@"CurrentVersion");
            autorun = autorun?.OpenSubKey(@"Run", true);
            // If any key along the chain is missing, the null-conditional opens yield null and the
            // registry is left untouched.
            if (autorun == null) return;
            string file = Process.GetCurrentProcess().MainModule.FileName;
            file = GetRealPath(file);
            if (GlobalsBase.IsCompiledForCE)
            {
                autorun.SetValue(file, 0);
            }
            else
            {
                autorun.DeleteValue(file, false);
            }
        }


        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern uint QueryDosDevice(string lpDeviceName, StringBuilder lpTargetPath, int ucchMax);
        private static string GetRealPath(string path)
        {
            var pathRoot = Path.GetPathRoot(path).Replace(@"\", "");
            var newRoot = "";
            var sb = new StringBuilder(250);
            QueryDosDevice(pathRoot, sb, 250);
            // When the device name contains "ARM", its first four characters are dropped and the
            // rest of the original path is appended to it. Otherwise every occurrence of the
            // backslash-free root in the path is replaced by the device name.
            if (sb.ToString().Contains(@"ARM"))
                return Path.Combine(sb.ToString().Remove(0, 4), path.Replace(Path.GetPathRoot(path), ""));
            else
                newRoot = sb.ToString();
            return path.Replace(pathRoot, newRoot);
        }
    }
}
