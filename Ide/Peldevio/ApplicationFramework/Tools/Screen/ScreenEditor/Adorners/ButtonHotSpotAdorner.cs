/*
 * Draws design-time overlays for a button being edited in place: the hot-spot text box follows the
 * button's text margin, and dashed rectangles mark the text and image areas inset by their
 * margins. Value-change subscriptions on the button's TextMargin and ImageMargin, added in the
 * constructor and removed in Dispose, keep the overlay in step by re-rendering.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Core.Component.Api.Design;
using System.ComponentModel;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls;
using Button = Peldevio.ApplicationFramework.Controls.Button;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
	public class ButtonHotSpotAdorner : HotSpotAdorner
	{
		#region Private Member

		/// <summary>Margin pen.</summary>
		protected static Pen m_ImageMarginPen;
		/// <summary>
		/// Both pens are static, so every instance of this adorner shares them; the text area uses
		/// black and the image area medium blue.
		/// </summary>
		protected static Pen m_TextMarginPen;

		/// <summary>Margin type offset value.</summary>
		private const int MARGIN_TYPE_OFFSET = 3;
		#endregion Private Member

		static ButtonHotSpotAdorner()
		{
			m_ImageMarginPen 
				= new Pen(new SolidColorBrush(Colors.MediumBlue) { Opacity = 0.6 }, 1.0); 
			// Dash pattern of 3 on and 3 off, in units of the 1.0 pen thickness, starting half a
			// unit into the pattern.
			m_ImageMarginPen.DashStyle 
				= new DashStyle(new double[] { 3.0, 3.0 }, 0.5);

			m_TextMarginPen
				= new Pen(new SolidColorBrush(Colors.Black) { Opacity = 0.6 }, 1.0); 
			m_TextMarginPen.DashStyle 
				= new DashStyle(new double[] { 3.0, 3.0 }, 0.5);
		}

        /// <summary>Constructor.</summary>
        /// <param name="adornedElement">Hot spot adorned element.</param>
        /// <param name="designerHost">The designer host.</param>
        public ButtonHotSpotAdorner(UIElement adornedElement, IPeldevioDesignerHost designerHost)
			: base(adornedElement, designerHost)
        {
			// subscribe to some events of target buttons
			DependencyPropertyDescriptor.FromProperty(
				Button.TextMarginProperty,
				typeof(Button)).AddValueChanged(
				AdornedElement,
				new EventHandler(button_MarginChanged));

			// ImageMargin only affects the drawn rectangle, so its handler just redraws without
			// touching the text box.
			DependencyPropertyDescriptor.FromProperty(
				Button.ImageMarginProperty, 
				typeof(Button)).AddValueChanged(
				AdornedElement,
				new EventHandler(button_ImageMarginChanged));
        }

		#region Private Properties

		private Button AdornedButton
		{
			// Throws InvalidCastException if the adorned element is not this Button type.
			get { return (Button)AdornedElement; }
		}

		#endregion Private Properties


		#region Event Handlers

		private void button_MarginChanged(object sender, EventArgs e)
		{
			// Keeps the editing text box inside the same margin the button uses, then forces
			// OnRender to redraw the dashed outline.
			m_HotSpotTextBox.Margin = this.AdornedButton.TextMargin;
			this.InvalidateVisual();
		}

		private void button_ImageMarginChanged(object sender, EventArgs e)
		{
			this.InvalidateVisual();
		}
		#endregion Event Handlers

		#region Overrides/ActionRules implementation

		/// <summary>Sets up text alignment and margins.</summary>
		protected override void SetupAlignment()
		{
			m_HotSpotTextBox.Margin = this.AdornedButton.TextMargin;

			// horizontal alignment
			m_HotSpotTextItem.TextHorizontalAlignment = m_AdornedTextItem.TextHorizontalAlignment;
			m_HotSpotTextBox.HorizontalAlignment = m_AdornedTextItem.TextHorizontalAlignment;

			// vertical alignment
			m_HotSpotTextItem.TextVerticalAlignment = m_AdornedTextItem.TextVerticalAlignment;
			m_HotSpotTextBox.VerticalAlignment = m_AdornedTextItem.TextVerticalAlignment;
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);

			// Each outline is drawn only when its content exists: text margin for non-empty Text,
			// image margin for a non-empty SymbolName.
			if (!String.IsNullOrEmpty(this.AdornedButton.Text))
				DrawTextMargin(drawingContext, this.AdornedButton.TextMargin, m_TextMarginPen);

			if (!String.IsNullOrEmpty(this.AdornedButton.SymbolName))
				DrawTextMargin(drawingContext, this.AdornedButton.ImageMargin, m_ImageMarginPen);
		}

		/// <summary>Draws text margin</summary>
		/// <param name="drawingContext"></param>
		/// <param name="margin"></param>
		/// <param name="pen"></param>
		private void DrawTextMargin(DrawingContext drawingContext, Thickness margin, Pen pen)
		{
			// caculate text margin
			double width = m_LayoutObjectAdapter.Width - (margin.Left + margin.Right + 2 * MARGIN_TYPE_OFFSET);
			// Width and height shrink by both margins plus the offset on each side; for width 100
			// and margins 5/5, 100 - (10 + 6) = 84, with the rectangle starting at x = 8. Below
			// 1.0 the outline is skipped.
			if (width >= 1.0)
			{
				double height = m_LayoutObjectAdapter.Height - (margin.Top + margin.Bottom + 2 * MARGIN_TYPE_OFFSET);
				if (height >= 1.0)
				{
					// draw text area
					Rect textArea = new Rect(
						new Point(margin.Left + MARGIN_TYPE_OFFSET, margin.Top + MARGIN_TYPE_OFFSET), 
						new Size(width, height));
					drawingContext.DrawRectangle(null, pen, textArea); 
				}
			}
		}

		#endregion Overrides/ActionRules implementation


		#region IDisposable members

		protected override void Dispose(bool disposing)
		{
			// A new delegate for the same instance method compares equal, so this removes the
			// handler added in the constructor.
			DependencyPropertyDescriptor.FromProperty(Button.TextMarginProperty, typeof(Button)).RemoveValueChanged(AdornedElement, new EventHandler(button_MarginChanged));
			DependencyPropertyDescriptor.FromProperty(Button.ImageMarginProperty, typeof(Button)).RemoveValueChanged(AdornedElement, new EventHandler(button_ImageMarginChanged));

			base.Dispose(disposing);
			// Cleared after base cleanup; DrawTextMargin reads this adapter, so no render may
			// follow disposal.
			this.m_LayoutObjectAdapter = null;
		}

		#endregion IDisposable members
	}
}
