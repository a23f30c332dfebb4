/*
 * A Windows Forms control that paints a bitmap centred in its client area and draws a border
 * around it. Mouse down, mouse up and enabled changes set or clear a pressed flag and then
 * invalidate the control. OnPaint draws the image first and the border second, so the border lines
 * sit on top of any image pixels at the edges. While pressed, the image moves one pixel right and
 * down and the raised border is replaced by a dark outline.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	/// <summary>
	/// Summary description for ImageButton.
	/// </summary>
	public class ImageButton : Control
	{
		public ImageButton()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			m_bMouseDown = false;
		}

		#region Public Members
		public Bitmap Image
		{
			get { return m_BtnImg; }
			set
			{
				m_BtnImg = value;
				// Invalidating here makes the new bitmap, or its removal, show on the next paint.
				Invalidate();
			}
		}

		public bool IsFlat
		{
			get { return m_bFlat; }
			set
			{
				// A true value is rejected before the field is written, so the stored value stays
				// as it was.
				if (value)
					throw new NotSupportedException("IsFlat=true is not supported for iX 2.x.");
				m_bFlat = value;
				this.Invalidate();
			}
		}
		#endregion

		#region Private/Protected Members
		// events
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged (e);
			// Clearing the pressed flag here stops a button that is disabled in the middle of a
			// click from staying drawn as pressed.
			m_bMouseDown = false;
			this.Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			m_bMouseDown = true;
			base.OnMouseDown (e);
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			m_bMouseDown = false;
			base.OnMouseUp (e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			DrawImage(e);
			// This builds a new PaintEventArgs clipped to the whole client rectangle, so the
			// border is drawn around the full control even when only part of it was invalidated.
			DrawButton(new PaintEventArgs(e.Graphics, this.ClientRectangle));
		}

		private void DrawImage(PaintEventArgs e)
		{
			int ix=0, iy=0;
			Bitmap img = m_BtnImg;
			Rectangle rect;
			if (img != null)
			{
				rect = this.ClientRectangle;
				
				// center the image
				ix = (rect.Width - m_BtnImg.Width) / 2;
				// For example, a 40x30 client area and a 16x16 image give ix = 12 and iy = 7.
				// Integer division drops any odd remainder.
				iy = (rect.Height - m_BtnImg.Height) / 2;
				
				// down state?
				if (m_bMouseDown && !this.IsFlat)
				{
					// This one-pixel shift makes the image look pushed in while the button is
					// pressed.
					iy++;
					ix++;
				}

				using (ImageAttributes attr = new ImageAttributes())
				{
					// set tranparency
					Color transpCol = m_BtnImg.GetPixel(0, 0);
					attr.SetColorKey(transpCol, transpCol);
					e.Graphics.DrawImage(m_BtnImg,
						new Rectangle(ix, iy, m_BtnImg.Width, m_BtnImg.Height),
						0, 0, m_BtnImg.Width, m_BtnImg.Height,
						GraphicsUnit.Pixel, attr);
					attr.ClearColorKey();
				}
			}
		}

		private void DrawButton(PaintEventArgs e)
		{
			using (Pen lightpen = new Pen(SystemColors.ControlLightLight, 1), drkpen = new Pen(SystemColors.ControlDarkDark, 1))
			{
				if (m_bMouseDown)
				{
					if (this.IsFlat)
					{
						using (Brush hilite = new SolidBrush(SystemColors.Highlight))
						{
							e.Graphics.FillRectangle(hilite, 
								e.ClipRectangle.Left, e.ClipRectangle.Top,
								e.ClipRectangle.Width - 1, e.ClipRectangle.Height - 1);
						}
					}
					else
					{
						// Subtracting 1 from the width and height keeps the right and bottom edges
						// inside the client area.
						e.Graphics.DrawRectangle(drkpen,
							e.ClipRectangle.Left, e.ClipRectangle.Top,
							e.ClipRectangle.Width - 1, e.ClipRectangle.Height - 1);
					}
				}
				else if (!this.IsFlat)
				{
					// When the button is not pressed, the top and left edges are drawn light and
					// the right and bottom edges dark, which gives a raised look.
					e.Graphics.DrawLine(lightpen, 
						e.ClipRectangle.Left, e.ClipRectangle.Top, 
						e.ClipRectangle.Left, e.ClipRectangle.Bottom + e.ClipRectangle.Height - 1);

					e.Graphics.DrawLine(lightpen,
						e.ClipRectangle.Left, e.ClipRectangle.Top,
						e.ClipRectangle.Left + e.ClipRectangle.Width - 1, e.ClipRectangle.Top);

					e.Graphics.DrawLine(drkpen, 
						e.ClipRectangle.Left + e.ClipRectangle.Width - 1, e.ClipRectangle.Top, 
						e.ClipRectangle.Left + e.ClipRectangle.Width - 1, e.ClipRectangle.Top + e.ClipRectangle.Height);

					e.Graphics.DrawLine(drkpen,
						e.ClipRectangle.Left, e.ClipRectangle.Top + e.ClipRectangle.Height - 1,
						e.ClipRectangle.Left + e.ClipRectangle.Width, e.ClipRectangle.Top + e.ClipRectangle.Height - 1);


				}				
			}
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are disposed only on an explicit Dispose, not during finalization.
			if( disposing && components != null)
				components.Dispose();
			base.Dispose( disposing );
		}
		#endregion

		#region Member Variables
		private bool m_bMouseDown;
		private bool m_bFlat;
		private Bitmap m_BtnImg;
		private System.ComponentModel.IContainer components;
		#endregion

		
	}
}
