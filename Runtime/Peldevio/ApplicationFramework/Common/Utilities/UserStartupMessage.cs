using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Runtime.InteropServices;
using System.Text;
using Peldevio.ApplicationFramework.Common.Utilities;
namespace Peldevio.ApplicationFramework.Common.Utilities;

/// <summary>
/// This class contains methods for passing user startup messages
/// between shell launching programs and shell.
/// </summary>
public class UserStartupMessage : ShellMessageBase
{
    public UserStartupMessage()
    {
    }

    /// <summary>
    /// Send the message to Weldera Shell.
    /// </summary>
    /// <param name="message">message needed to show
    /// </param>
    public static void SendUserStartupMessageToWelderaShell(string message)
    {
        var splashService = ServiceContainerCF.GetServiceSafe<ISplashService>();
        if (splashService != null)
        {
            splashService.AddMessage(message, false);
        }
        else
        {
            IntPtr windnd;
            PlatformID platform = Environment.OSVersion.Platform;
            if (platform == PlatformID.WinCE)
            {
                if ((windnd = ShellMessageBase.FindOnScreenKeyboardWindow()) != IntPtr.Zero)
                {
                    message += cf.bwt("", 59815);
                    byte[] data = Encoding.Unicode.GetBytes(message);

                    // Marshal the data to an unmanaged memory block.
                    IntPtr ptrData = Marshal.AllocHGlobal(data.Length);

                    // Copy the data to unmanaged memory
                    Marshal.Copy(data, 0, ptrData, data.Length);

                    // Prepare to send message to shell window
                    COPYDATASTRUCT cd = new COPYDATASTRUCT();

                    //For Weldera Shell, JobNum is 1
                    cd.dwData = new IntPtr(1);
                    cd.cbData = data.Length;
                    cd.lpData = ptrData;

                    //pass the message to the shell
                    ShellMessageBase.NativeAPI.SendMessage(windnd, ShellWinMsgs.WM_COPYDATA, IntPtr.Zero, ref cd);

                    // Free the unmanaged memory.
                    Marshal.FreeHGlobal(ptrData);
                }
            }
        }
    }
}
