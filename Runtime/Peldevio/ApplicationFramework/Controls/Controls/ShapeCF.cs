/*
 * Holds the stroke brush, fill brush, transparency flag and stroke thickness shared by shapes, and
 * invalidates the shape when any of them is set. When the Fill brush implements
 * INotifyPropertyChanged, the shape subscribes to it, so changes made inside the brush also
 * repaint. The subscription moves with each Fill assignment and is dropped on Dispose.
 */
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Interfaces;
using System.Drawing;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Script;
using System.Windows.Forms;
using Core.Component.Api.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	[ScriptAdapterAttribute(typeof(ShapeCFAdapter))]
	public class ShapeCF : BaseObject
	{
		private BrushCF m_Stroke;
		private BrushCF m_Fill;
		protected bool m_Transparent;
		protected int m_StrokeThickness;
		private bool m_Disposed;

		/// <summary>
		/// These values match the declared defaults of Transparent (false) and StrokeThickness (1).
		/// </summary>
		public ShapeCF()
		{
			m_Transparent = false;
			m_StrokeThickness = 1;
		}

		public virtual BrushCF Stroke
		{
			get 
			{
				return m_Stroke;
			}

			set
			{
				if (value == m_Stroke)
					return;

				// The unhook and hook calls act on the Fill brush, leaving its single subscription
				// in place. The Stroke brush itself is never subscribed to.
				UnhookPropertyChanged();

				m_Stroke = value;
				
				HookPropertyChanged();
				this.Invalidate();
			}
		}

        internal virtual Color Stroke_ 
        {
            get
            {
                // Returns Color.Empty when there is no stroke brush, otherwise the brush's
                // StartColor.
                return m_Stroke == null ? Color.Empty : m_Stroke.StartColor;
            }
        }

		public virtual BrushCF Fill
		{
			get 
			{
				return m_Fill;
			}

			set
			{
				// Assigning the same brush returns early and skips the repaint. Otherwise the old
				// brush is unsubscribed before the field changes, so it stops invalidating this
				// shape.
				if (value == m_Fill)
					return;

				UnhookPropertyChanged();
				m_Fill = value;
				HookPropertyChanged();
				this.Invalidate();
			}
		}

		[PeldevioDefaultValueAttribute(false)]
		public bool Transparent
		{
			get { return m_Transparent; }
			set
			{
				m_Transparent = value;
				Invalidate();
			}
		}

		[PeldevioDefaultValueAttribute(1)]
		public virtual int StrokeThickness
		{
			get { return m_StrokeThickness; }
			set
			{
				m_StrokeThickness = value;
				this.Invalidate();
			}
		}

		protected override void Invalidate()
		{
			// Widens the region by one pixel in each direction. For example, m_Rectangle
			// (10,10,50,20) invalidates (10,10,51,21).
			Rectangle r = new Rectangle(m_Rectangle.X, m_Rectangle.Y, m_Rectangle.Width + 1, m_Rectangle.Height + 1);
            this.InvalidateRect( r );
		}

		private void HookPropertyChanged()
		{
            if (m_Fill is INotifyPropertyChanged)
                ((INotifyPropertyChanged)m_Fill).PropertyChanged += m_Fill_PropertyChanged;
		}

        private void UnhookPropertyChanged()
        {
            if (m_Fill is INotifyPropertyChanged)
                ((INotifyPropertyChanged)m_Fill).PropertyChanged -= m_Fill_PropertyChanged;
        }

        void m_Fill_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Invalidate();
        }

		protected override void Dispose( bool disposing )
		{
			// The flag limits the unsubscribe to a single run, while base.Dispose is still called
			// on every call.
			if ( !m_Disposed )
			{
				if ( disposing )
				{
					UnhookPropertyChanged();
				}

				m_Disposed = true;
			}

			base.Dispose( disposing );
		}
	}	
}
