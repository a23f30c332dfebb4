/*
 * Hosts WPF content in a Windows Forms control and keeps the first native child window's enabled
 * and shown state in step with the host's Enabled and Visible. The sync runs when the control is
 * created and whenever Enabled or Visible changes, and a handle is forced as soon as Child is set.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms.Integration;

namespace Peldevio.ApplicationFramework.Common.Ide
{
	/// <summary>
	/// Provides support for PeldevioElementHost control.
	/// </summary>
	public class PeldevioElementHost : ElementHost
	{
		private const uint GW_CHILD = 5u;

		[DllImport("user32.dll", EntryPoint = "GetWindow")]
		private static extern IntPtr GetWindow(IntPtr hWnd, uint wCmd);

		[DllImport("user32.dll", EntryPoint =
		   "EnableWindow")]
		private static extern bool EnableWindow(IntPtr hwnd, bool fEnable);

		[DllImport("user32.dll", EntryPoint =
			"ShowWindow")]
		private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		/// <summary>
		/// Initializes a new instance of the <see cref="PeldevioElementHost"/> class.
		/// </summary>
		public PeldevioElementHost()
		{
			this.ChildChanged += new EventHandler<ChildChangedEventArgs>(PeldevioElementHost_ChildChanged);
		}

		private void PeldevioElementHost_ChildChanged(object sender, ChildChangedEventArgs e)
		{
			if (Child != null)
			{
				// Reading Handle creates the native window if none exists yet.
				var un = Handle;
			}
		}

		private int currentPanelShowState()
		{
			// 5 and 0 are the Win32 ShowWindow commands to show and to hide.
			if (Visible)
			{
				return 5;
			}
			else
			{
				return 0;
			}
		}

		/// <inheritdoc/>
		protected override void OnEnabledChanged
			(System.EventArgs e)
		{
			SetEnabledChild();
			base.OnEnabledChanged(e);
		}

		/// <inheritdoc/>
		protected override void OnVisibleChanged
			(System.EventArgs e)
		{
			SetVisibleChild();
			base.OnVisibleChanged(e);
		}

		/// <inheritdoc/>
		protected override void OnCreateControl()
		{
			// The child is synced after base creation so it picks up Enabled and Visible values
			// set before the handle existed.
			base.OnCreateControl();

			SetEnabledChild();
			SetVisibleChild();
		}

		void SetEnabledChild()
		{
			if (this.IsHandleCreated)
			{
				// GW_CHILD gives the child at the top of the Z order, so only that one window is
				// updated.
				IntPtr hWnd = GetWindow(this.Handle, GW_CHILD);
				if (hWnd != IntPtr.Zero)
				{
					EnableWindow(hWnd, this.Enabled);
				}
			}
		}

		void SetVisibleChild()
		{
			if (this.IsHandleCreated)
			{
				IntPtr hWnd = GetWindow(this.Handle, GW_CHILD);
				if (hWnd != IntPtr.Zero)
				{
					ShowWindow(hWnd, currentPanelShowState());
				}
			}
		}
	}
}
