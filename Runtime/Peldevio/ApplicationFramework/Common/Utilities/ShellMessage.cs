/*
 * Sends the restart-project message to the window found under the HHTaskBar name, and only on
 * Windows CE; on other platforms the call does nothing.
 */
using System;
using Microsoft.WindowsCE.Forms;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Kabuk uygulamasına proje yeniden başlatma mesajı gönderir.
    /// </summary>
	public class ShellMessage : ShellMessageBase
	{
		public static void SendRestartProjectToWelderaShell()
		{
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                IntPtr hWnd = FindOnScreenKeyboardWindow();
                // The message carries no data, since both parameters are zero.
                NativeAPI.SendMessage(hWnd, WM_RESTART_PROJECT, System.IntPtr.Zero, System.IntPtr.Zero);
            }
		}
	}
}
