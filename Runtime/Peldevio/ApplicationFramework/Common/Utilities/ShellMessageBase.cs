/*
 * Gives shell message senders a shared message id and lazy access to a native API, which is used
 * to find the window that receives the message.
 */
using System;
using Microsoft.WindowsCE.Forms;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Kabuk mesajları için temel sınıf.
    /// </summary>
	public class ShellMessageBase
	{
		#region Constants

		protected const int WM_USER = 0x0400;
		/// <summary>
		/// WM_USER is 0x0400, so this id is 0x040A (1034).
		/// </summary>
		protected const int WM_RESTART_PROJECT = WM_USER + 10;

		#endregion

		#region Static

        protected static INativeAPI m_NativeAPI;
        protected static INativeAPI NativeAPI
        {
            get
            {
                // The native API object is created on first access and kept in the static field,
                // so every subclass shares the one instance.
                if (m_NativeAPI == null)
                    m_NativeAPI = ObjectCreatorHelper.Create<INativeAPI>(global::Peldevio.ApplicationFramework.Common.Utilities.NativeAPI.IdentifierEmulator, global::Peldevio.ApplicationFramework.Common.Utilities.NativeAPI.IdentifierService);

                return m_NativeAPI;
            }
        }

		protected static IntPtr FindOnScreenKeyboardWindow()
		{
			return NativeAPI.FindWindow("HHTaskBar", "HHTaskBar");
		}

		#endregion
	}
}
