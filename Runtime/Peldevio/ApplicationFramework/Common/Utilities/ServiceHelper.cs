/*
 * Restarts a named service in one of two ways: through ServiceController, or by starting kill.exe
 * with a clean_restart argument list.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using OpenNETCF.Windows.Forms;
namespace Peldevio.ApplicationFramework.Common.Utilities
{
	public static class ServiceHelper
	{
		/// <summary>
		/// Restarts the Windows service of that name: stops it, waits until it has stopped, and starts it again.
		/// </summary>
		public static void Restart(string serviceName)
		{
			using (var service = new System.ServiceProcess.ServiceController(serviceName))
			{
				// A service that is already stopped is started at once. Otherwise WaitForStatus
				// throws a timeout exception after 30 seconds, and Start is never reached.
				if (service.Status != System.ServiceProcess.ServiceControllerStatus.Stopped)
				{
					service.Stop();
					service.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
				}

				service.Start();
			}
		}

		internal static void RestartServiceCF(string serviceName)
		{
			int currentAppID = Process.GetCurrentProcess().Id;
			string currentAppName = AppDomain.CurrentDomain.FriendlyName;
			// The service name fills the first four placeholders, followed by this process's id
			// and the AppDomain friendly name.
			string argument = string.Format(@"clean_restart {0} {1} {2} {3} {4} {5}", serviceName, serviceName, serviceName, serviceName, currentAppID, currentAppName);
			ProcessStartInfo processStartInfo = new ProcessStartInfo(@"kill.exe", @"-F KILLX " + argument);
			processStartInfo.UseShellExecute = false;
			Process process = new Process();
			process.StartInfo = processStartInfo;
			// The process is started and not waited on, so this method returns before kill.exe
			// finishes.
			process.Start();
		}
	}
}
