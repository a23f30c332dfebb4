using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.AlarmDistributor
{
	/// <summary>Lets to use some Listbox properties which wasn't available in Compact Framework</summary>
	public class ListBoxExtender
	{
		#region Variables
		private readonly ListBox listBox;
		private readonly IntPtr hWnd;
		private bool horizontalScrollbar;
		private int horizontalExtent;

		private const int LB_FINDSTRING = 0x018F;         // ListBox
		private const int LB_FINDSTRINGEXACT = 0x01A2;    // ListBox
		private const int LB_GETHORIZONTALEXTENT = 0x0193;// ListBox
		private const int LB_SETHORIZONTALEXTENT = 0x0194;// ListBox
		private const long WS_HSCROLL = 0x00100000L;	// Win32.Window
		// Define Win32 constant flags.
		private const int SWP_FRAMECHANGED = 0x00020;
		private const int SWP_NOMOVE = 0x0002;
		private const int SWP_NOSIZE = 0x0001;
		private const int SWP_NOZORDER = 0x0004;
		private const int GWL_STYLE = -16;				// Win32.Window
		#endregion
		#region Platform Invoke
		[DllImport("coredll.dll")]
		[SuppressMessage( "Microsoft.Design", "CA1060:MovePInvokesToNativeMethodsClass", Justification = "Library" )]
		private static extern IntPtr GetCapture();

		[DllImport("coredll.dll")]
		private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, string lParam);

		[DllImport("coredll.dll")]
		private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

		[DllImport("coredll.dll")]
		private static extern uint GetWindowLong(IntPtr hWnd, int index);

		[DllImport("coredll.dll")]
		private static extern void SetWindowLong(IntPtr hWnd, int index, uint newLong);

		[DllImport("coredll.dll")]
		private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);
		#endregion
		#region Constructor
		/// <summary>Creates an instance.</summary>
		/// <param name="listBox">A Listbox refrence to access it</param>
		public ListBoxExtender(ListBox listBox)
		{
			this.listBox = listBox;
			this.listBox.Capture = true;
			// The native handle is taken by briefly capturing the mouse and asking which window
			// holds capture, so the list box must already have a native window when this runs.
			// Capture is released straight after so input is not left routed to the list box.
			this.hWnd = GetCapture();
			this.listBox.Capture = false;
			this.horizontalScrollbar = false;
			// Starts equal to the control width; this field is not read back or sent to the window
			// here.
			this.horizontalExtent = listBox.Width;
		}
		#endregion
		#region Properties

		/// <summary>
		/// Enable or Disable horizonatal scrollbar
		/// </summary>
		public bool HorizontalScrollbar
		{
			get
			{
				return this.horizontalScrollbar;
			}
			 set
			{
				// Skipping equal values avoids a needless style rewrite and frame refresh.
				if (this.horizontalScrollbar != value)
				{
					this.horizontalScrollbar = value;
					if (this.horizontalScrollbar)
					{
						SetListBoxStyles((uint)WS_HSCROLL, 0);
					}
					else
					{
						SetListBoxStyles(0, (uint)WS_HSCROLL);
					}
				}
            }
        }
        
        #endregion
        #region Methods
        /// <summary>To set the HorizontalScroll value of listbox</summary>
        /// <param name="width">value to set</param>
        public void SetScrollWidth(int width)
        {
            // The extent is in pixels; a scrollbar only becomes usable when it exceeds the visible
            // width and WS_HSCROLL is set.
            SendMessage(this.hWnd, LB_SETHORIZONTALEXTENT, width, 0);
        }
        /// <summary>Changes the STYLES of listbox</summary>
        /// <param name="addStyle">Style to add on</param>
        /// <param name="remStyle">Style to remove</param>
        private void SetListBoxStyles(uint addStyle, uint remStyle)
        {
            // Only one change is applied per call: when addStyle is nonzero, remStyle is ignored.
            uint style = GetWindowLong(this.hWnd, GWL_STYLE);
            if (addStyle != 0)
                SetWindowLong(this.hWnd, GWL_STYLE, style | addStyle);
            else
                SetWindowLong(this.hWnd, GWL_STYLE, style & ~remStyle);

            // Changing the style bits alone is not redrawn; SWP_FRAMECHANGED makes the window
            // recompute its non-client area so the scrollbar appears or disappears, while the
            // other flags keep position, size and Z order unchanged.
            SetWindowPos(this.hWnd, IntPtr.Zero, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER | SWP_FRAMECHANGED);
        }
        /// <summary>Searches for a particular item from listbox</summary>
        /// <param name="item">Item to search for</param>
        /// <returns>The item found</returns>
	    public int Search(string item)
        {
		    return Search(item, -1, true);
        }
        /// <summary>Searches for a particular item from listbox</summary>
        /// <param name="item">Item to search for</param>
        /// <param name="startIndex">Index where is to be searched from</param>
        /// <returns>The item found</returns>
	    public int Search(string item, int startIndex)
        {
		    return Search(item, startIndex, true);
        }
        /// <summary>Searches for a particular item from listbox</summary>
        /// <param name="item">Item to search for</param>
        /// <param name="startIndex">Index where is to be searched from</param>
        /// <param name="exact">Only exact</param>
        /// <returns>The item found</returns>
	    public int Search(string item, int startIndex, bool exact)
        {
            // Returns the native result: a zero-based index, or LB_ERR (-1) when nothing matches.
            // With startIndex -1 the search covers the whole list from the top; otherwise it
            // begins after startIndex and wraps around.
            int res = -1;
            if (exact)
                res = SendMessage(this.hWnd, LB_FINDSTRINGEXACT, startIndex, item);
            else
                res = SendMessage(this.hWnd, LB_FINDSTRING, startIndex, item);

            return res;
        }
        #endregion
    }
}
