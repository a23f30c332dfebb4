/*
 * A touch checkbox drawn like a label. It loads checked and unchecked bitmaps from embedded
 * resources, flips its state on each click, raises CheckStateChanged and repaints. Painting draws
 * the base control, then the bitmap for the current state inside a rectangle from CalculatePos,
 * then the text to its right. CalculatePos runs in the constructor and again in EndInit, so the
 * rectangle follows the bounds set during initialization. Dispose releases both bitmaps.
 */
namespace Peldevio.ApplicationFramework.Controls.TouchCheckBox
{
	using System;
	using System.Reflection;
	using System.Drawing;
	using System.Windows.Forms;

	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Controls.Controls;
	using Peldevio.ApplicationFramework.Controls.Script;
	using Peldevio.ApplicationFramework.Attributes;

	
	/// <summary>
	/// A label, which behaves like a checkbox. It can be placed onto a window directly. There is no runtime component to be added.
	/// </summary>
	[ScriptAdapter(typeof(TouchCheckBoxCFAdapter))]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506")]
	 public class TouchCheckBoxCF : TextBase, IValue
	{
		/// <summary>
		/// Gap in pixels between the checkbox image and the text. It is also subtracted from the
		/// width left for the text.
		/// </summary>
		private const int m_Padding = 4;

		private Bitmap ucCheckedImage;
		private Bitmap m_UnCheckedImage;
		private Rectangle m_CheckBoxRectangle;

		private bool m_Checked;

		public event EventHandler m_CheckStateChanged;

		#region event

		public event EventHandler CheckStateChanged
		{
			add { m_CheckStateChanged += value; }
			remove { m_CheckStateChanged -= value; }
		}

		#endregion

		public TouchCheckBoxCF() : base()
		{
			ucCheckedImage = new Bitmap(
				typeof(TouchCheckBoxCF).Assembly.GetManifestResourceStream("Peldevio.ApplicationFramework.Controls.CheckBox.CheckBoxChecked.bmp"));
			m_UnCheckedImage = new Bitmap(typeof(TouchCheckBoxCF).Assembly.GetManifestResourceStream("Peldevio.ApplicationFramework.Controls.CheckBox.CheckBoxUnChecked.bmp"));
			FontFamily = "Arial";
			FontSizePixels = 12;
			Text = "Check or Uncheck this Control";
			CalculatePos();
		}
		private bool m_isInitialized = false;
		public bool IsInitialized 
		{
			get { return m_isInitialized; }
			set { m_isInitialized = value; }
		}

		private void CalculatePos()
		{
			// set Rectangle to default for checkbox size
			Image checkedBmp;
			if(m_Checked)
				checkedBmp = ucCheckedImage;
			else
				checkedBmp = m_UnCheckedImage;

			if (checkedBmp != null)
			{
				// Centers the image vertically using integer division. For example, Height 30 and
				// a 16-pixel bitmap give 15 - 8 = 7.
				var yoffset = (this.Height / 2) - (checkedBmp.Height / 2);
				// A control shorter than the bitmap would give a negative offset. Clamping keeps
				// the image top at the control's Top.
				if (yoffset < 0)
				{
					yoffset = 0;
				}
				m_CheckBoxRectangle = new Rectangle(this.Left, this.Top + yoffset, checkedBmp.Width, checkedBmp.Height);
			}
		}

		
		public bool Checked
		{
			get{return m_Checked;}
			set
			{
				// The event and repaint happen only on a real change, so assigning the current
				// value does nothing.
				if (m_Checked != value)
				{
					m_Checked = value;
					FireCheckStateChanged();
					Invalidate();
				}
			}
		}

		protected StringFormat StringFormat
		{
			get 
			{
				StringFormat sf = new StringFormat( );
				sf.Alignment = StringAlignment.Near;
				sf.LineAlignment = StringAlignment.Center;
				// OR followed by XOR clears NoWrap whatever its prior state, so the text may wrap.
				sf.FormatFlags = (sf.FormatFlags | StringFormatFlags.NoWrap) ^ StringFormatFlags.NoWrap;
				return sf; 
			}
		}
		/// <summary>
		/// OnClick virtual function.
		/// The value of checkbox changes.
		/// </summary>
		public override void OnClick(MouseEventArgs e)
		{
			// Going through the property raises CheckStateChanged and invalidates before the base
			// click handling runs.
			Checked = !Checked;
			base.OnClick(e);
		}
		/// <summary>
		/// OnPaint virtual function.
		/// It draw the line and text of checkbox.
		/// </summary>
		public override void OnPaint(OffscreenGraphics offscreenGraphics)
		{
			base.OnPaint(offscreenGraphics);
			if (m_Checked)
				offscreenGraphics.DrawImageTransparent(ucCheckedImage, m_CheckBoxRectangle);
			else
				offscreenGraphics.DrawImageTransparent(m_UnCheckedImage, m_CheckBoxRectangle);
			DrawCheckLine(offscreenGraphics);
		}
		#region Event handling function
		public virtual void FireCheckStateChanged()
		{
			if(m_CheckStateChanged != null)
				m_CheckStateChanged(this, EventArgs.Empty);
		}
		#endregion 
		#region Draw image
		/// <summary>
		/// Draws the text beside the checkbox image.
		/// </summary>
		private void DrawCheckLine( OffscreenGraphics canvas )
		{
			Brush brush = canvas.CreateSolidBrush(this.Foreground);

			// Text starts m_Padding pixels right of the image. For example, Width 200 with a
			// 16-pixel image leaves 200 - (16 + 4) = 180 pixels.
			canvas.DrawString(this.Text, 
				this.Font,
				brush,
				m_CheckBoxRectangle.Right + m_Padding,
				this.Top, 
				this.Width - (m_CheckBoxRectangle.Width + m_Padding), 
				this.Height,
				StringFormat);
		}
		#endregion
		#region  Override function
		/// <summary>
		/// IsInitialized stays true from BeginInit until EndInit finishes.
		/// </summary>
		protected override void BeginInit()
		{
			IsInitialized = true;
			base.BeginInit();
		}
		
		protected override void EndInit()
		{
			// Recomputes the image rectangle before the flag is cleared.
			CalculatePos();
			IsInitialized = false;
			base.EndInit();

		}
		protected override void Dispose( bool disposing )
		{
			// Each bitmap is set to null after disposal, so a second Dispose call skips it.
			if (ucCheckedImage!=null)
			{
				ucCheckedImage.Dispose();
				ucCheckedImage = null;
			}
			if (m_UnCheckedImage!=null)
			{
				m_UnCheckedImage.Dispose();
				m_UnCheckedImage = null;
			}
			base.Dispose(disposing);
		}
	
		#endregion
	}
}
