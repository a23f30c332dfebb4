/*
 * Keeps splash messages in a SplashMessageQueue. After each add, remove or clear, it sends the
 * queue's current message by WM_COPYDATA to the window with class "TWindow" and title
 * "ShellMessage". The class is registered as the Windows CE implementation of ISplashService.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.SplashService;

namespace Peldevio.ApplicationFramework.Tools.SplashService
{
	[PlatformFactory(typeof(SplashServiceCF), typeof(ISplashService))]
	[PlatformFactoryUsage(TargetPlatform.WindowsCE, CpuArchitecture.All)]
	public class SplashServiceCF : ShellMessageBase, ISplashService
	{
		public SplashServiceCF()
		{
		}

		public void AddMessage(string message, bool highPriority)
		{
			m_MessageQueue.AddMessage(message, highPriority);
			NotifySplashForMessageUpdate(m_MessageQueue.CurrentMessage());
		}

		public void RemoveMessage(string message)
		{
			m_MessageQueue.RemoveMessage(message);
			NotifySplashForMessageUpdate(m_MessageQueue.CurrentMessage());
		}

		public void Hide()
		{
			m_MessageQueue.Clear();
			// Hide sends no separate hide command; it sends whatever the cleared queue reports as
			// its current message.
			NotifySplashForMessageUpdate(m_MessageQueue.CurrentMessage());
		}

		private static void NotifySplashForMessageUpdate(string message)
		{
			const uint WmCopyData = 0x4A;

			IntPtr shellMessageWindowHandle = NativeAPI.FindWindow("TWindow", "ShellMessage");

			// The fixed suffix is appended to the text, and no terminating null is added. cbData
			// therefore gives the exact UTF-16 byte count of message plus suffix.
			string strMessage = message + "A2SplashMessage#";
			byte[] strBytes = Encoding.Unicode.GetBytes(strMessage);
			IntPtr ptrUnmanagedBytes = Marshal.AllocHGlobal(strBytes.Length);
			Marshal.Copy(strBytes, 0, ptrUnmanagedBytes, strBytes.Length);

			COPYDATASTRUCT cpd = new COPYDATASTRUCT();
			cpd.dwData = (IntPtr)1;
			cpd.cbData = strBytes.Length;
			cpd.lpData = ptrUnmanagedBytes;

			// SendMessage returns only after the receiving window has handled the message. That is
			// why the unmanaged buffer can be freed right after this call.
			NativeAPI.SendMessage(shellMessageWindowHandle, WmCopyData, IntPtr.Zero, ref cpd);

			Marshal.FreeHGlobal(ptrUnmanagedBytes);
		}
		private readonly SplashMessageQueue m_MessageQueue = new SplashMessageQueue();
	}
}
