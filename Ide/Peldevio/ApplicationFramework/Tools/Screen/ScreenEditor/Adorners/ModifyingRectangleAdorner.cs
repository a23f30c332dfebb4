using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Peldevio.ApplicationFramework.Controls.Commands;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Controls.Undo;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners {
	public class ModifyingRectangleAdorner : ModifyingAdorner, IDisposable {
		#region Fields
		protected const int MinDistanceInfoFontSize = 6;
		protected static SolidColorBrush m_DistanceTextBrush = new SolidColorBrush(Color.FromArgb(40, 0, 0, 150));
		/// <summary>m_Typeface contains the typeface for all of the size/distance information.</summary>
		protected static Typeface m_Typeface;
		protected const String DoubleFormatString = "N1";
		private const int InfoTextOffset = 25;
		protected CornerThumbHelperBase m_CornerThumbHelper;
		private UndoResize m_UndoResize;
		protected List<CornerThumb> m_CornerThumbs;
		private IScreenEditor m_screenEdit;
		/// <summary> Indicates if the size information of an element should be shown or not </summary>
		protected Boolean m_ShowSizeInfo = false;

		private IModifierKeysInfo m_ModifierKeysInfo;
		#endregion

		#region Constructors
		static ModifyingRectangleAdorner() {
			m_DistanceTextBrush.Freeze();
			m_Typeface = new Typeface("Microsoft Sans Serif");
		}

		/// <summary>
		/// Initializes a new instance of the ModifyingRectangleAdorner class.
		/// </summary>
		/// <param name="adornedElement">The element this Adorner will be drawn on.</param>
		/// <param name="designerHost">The designer host of the screen the element belongs to.</param>
		public ModifyingRectangleAdorner(UIElement adornedElement, Core.Component.Api.Design.IPeldevioDesignerHost designerHost)
			: base(adornedElement, designerHost) {
			m_CornerThumbHelper = CreateCornerThumbHelper();

			#region Build the Move/Resize thumbs for the adorned element
			BuildResizeThumbs();
			#endregion Build the Move/Resize thumbs for the adorned element

			#region Attach thumb event handlers
			// Only the primary selection receives drag handlers and visible resize thumbs; any
			// other selected element shows just its outline.
			if (IsPrimarySelection) {
				m_CornerThumbHelper.ThumbDragStarted += new DragStartedEventHandler(OnThumbDragStarted);
				m_CornerThumbHelper.ThumbDragCompleted += new DragCompletedEventHandler(OnThumbDragCompleted);
				m_CornerThumbHelper.ThumbDragDelta += new DragDeltaEventHandler(OnThumbDragDelta); 
			}
			#endregion

			if (IsPrimarySelection) {
				ResizeThumbsVisible = true;
			}
		}
		#endregion

		/// <summary>
		/// Creates a CornerThumbHelper.
		/// </summary>
		/// <returns>A CornerThumbHelper.</returns>
		protected virtual CornerThumbHelperBase CreateCornerThumbHelper() {
			return new CornerThumbHelper(m_LayoutObjectAdapter, ServiceProvider, m_ScreenService);
		}


		#region Thumb Sizing & Positioning
		/// <summary>
		/// Build the ResizeThumbs for this adorner.
		/// </summary>
		protected virtual void BuildResizeThumbs() {
			// The order of this list sets the order in which the thumbs are added and removed as
			// visuals.
			m_CornerThumbs = new List<CornerThumb>() {
				m_CornerThumbHelper.AddCornerThumb(Cursors.SizeWE, Corner.TopLeft),
				m_CornerThumbHelper.AddCornerThumb(Cursors.SizeWE, Corner.TopRight),
				m_CornerThumbHelper.AddCornerThumb(Cursors.SizeNS, Corner.BottomLeft),
				m_CornerThumbHelper.AddCornerThumb(Cursors.SizeNS, Corner.BottomRight),
				m_CornerThumbHelper.AddCornerThumb(Cursors.SizeNWSE, Corner.Bottom),
				m_CornerThumbHelper.AddCornerThumb(Cursors.SizeNESW, Corner.Right),
				m_CornerThumbHelper.AddCornerThumb(Cursors.SizeNESW, Corner.Top),
				m_CornerThumbHelper.AddCornerThumb(Cursors.SizeNWSE, Corner.Left)
			};
		}

		protected override void OnResizeThumbsVisibleChanged() {
			// The base call comes after the thumbs have been shown or hidden, so the base
			// implementation sees the updated visuals.
			if (!ResizeThumbsVisible) {
				HideResizeThumbs();
			} else {
				ShowResizeThumbs();
			}
			base.OnResizeThumbsVisibleChanged();
		}

		private void HideResizeThumbs() {
			foreach (CornerThumb cornerThumb in m_CornerThumbs) {
				RemoveVisual(cornerThumb);
			}
		}

		private void ShowResizeThumbs() {
			foreach (CornerThumb cornerThumb in m_CornerThumbs) {
				AddVisual(cornerThumb);
			}
		}
		/// <summary>
		/// Show all of the thumbs on this adorner.
		/// </summary>
		protected override void ShowThumbs() {
			base.ShowThumbs();
			if (ResizeThumbsVisible) {
				ShowResizeThumbs();
			}
		}

		/// <summary>
		/// Hide all of the thumbs on this adorner.
		/// </summary>
		protected override void HideThumbs() {
			base.HideThumbs();
			// The resize thumbs are hidden whether or not ResizeThumbsVisible is set, and removing
			// them does not change that flag.
			HideResizeThumbs();
		}
		#endregion Thumb Sizing & Positioning
		/// <summary>
		/// Gets/Sets the ModifierKeysInfo for this adorner.
		/// </summary>
		public IModifierKeysInfo ModifierKeysInfo {
			get {
				// A default ModifierKeysInfo is created lazily when none has been assigned, so
				// this getter never returns null.
				if (m_ModifierKeysInfo == null) {
					m_ModifierKeysInfo = new ModifierKeysInfo();
				}
				return m_ModifierKeysInfo;
			}
			set {
				m_ModifierKeysInfo = value;
			}
		}

		/// <summary>
		/// OnThumbDragStarted marks the element as resizing and prepares the undo unit for the resize.
		/// </summary>
		/// <param name="sender">Sender of the drag event</param>
		/// <param name="e">The drag event arguments</param>
		protected virtual void OnThumbDragStarted(object sender, DragStartedEventArgs e) {
			var senderThumb = sender as CornerThumb;
			if (senderThumb == null) {
                return;
            }
            m_LayoutObjectAdapter.IsResizing = true;
			// The undo unit records the fixed corner and the starting state here, before any
			// DragDelta changes the size, so that Register at the end of the drag can capture the
			// change as a single step.
			m_UndoResize = new UndoResize(AdornedElement as FrameworkElement, senderThumb.FixedCorner, DesignerHost);
			// This switches OnRender from drawing distances to drawing sizes until the drag
			// completes.
			m_ShowSizeInfo = true;
		}

		/// <summary>
		/// The OnThumbDragDelta method invalidates the measure of this adorner while a thumb is dragged.
		/// </summary>
		/// <param name="sender">The object that raised this event.</param>
		/// <param name="e">The event args.</param>
		protected virtual void OnThumbDragDelta(object sender, DragDeltaEventArgs e) {
            // Invalidating the measure also triggers arrange and render, which repositions the
            // thumbs and redraws the size text while the drag is in progress.
            this.InvalidateMeasure();
		}

		protected virtual void OnThumbDragCompleted(object sender, DragCompletedEventArgs e) {
			m_ShowSizeInfo = false;
			// This stays null if the drag began from a sender that was not a CornerThumb. The unit
			// is not cleared after Register, so a later completion without a new start would
			// register it again.
			if (m_UndoResize != null) {
				m_UndoResize.Register();
			}
			// This is reset after Register, so the adapter still reports resizing while the undo
			// step is being recorded.
			m_LayoutObjectAdapter.IsResizing = false;
		}

		/// <summary>
		/// Called on a mouse down event.
		/// </summary>
		/// <param name="e">The event args.</param>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
			base.OnMouseLeftButtonDown(e);
			InvalidateVisual();
		}
		/// <summary>
		/// OnRender is called to draw invisible rectangles to act as handles for selecting this adorner.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext) {
			var outlineRectangle = new Rect(m_LayoutObjectAdapter.ScaledOffset, m_LayoutObjectAdapter.ScaledSize);
			// Canvas.GetTop and GetLeft return NaN when they are not set, and that NaN would then
			// flow into every distance line and label.
			DrawDistanceAndSizeInformation(drawingContext,
											Canvas.GetTop(AdornedElement),
											Canvas.GetLeft(AdornedElement));

			// The outline is inflated by Offset on each side so that it sits outside the element's
			// own bounds.
			outlineRectangle.Inflate(Offset, Offset);
			if (!IsMoving) {
				//If the element is a shape (Ellipse, Polygon, etc) use the Fill as the renderbrush
				if (AdornedElement is Shape) {
					//Different because we need a fill brush with an opacity of >0 for mouse over events...
					if (((Shape)AdornedElement).Fill != null) {
						drawingContext.DrawRectangle(m_InvisibleBrush, m_InvisiblePen, outlineRectangle);
					} else {
						drawingContext.DrawRectangle(null, m_InvisiblePen, outlineRectangle);
					}
					drawingContext.DrawRectangle(null, RenderPen, outlineRectangle);
				} else {
					drawingContext.DrawRectangle(m_InvisibleBrush, RenderPen, outlineRectangle);
				}
				#region Draw Link image if the element has dataset connections
				if (m_LayoutObjectAdapter.HasDynamics) {
					drawingContext.DrawImage(m_LinkImage, new Rect(44f, 47, 46f, 46));
				}
				#endregion
			} else {
				// While the element is being moved, only invisible hit-test rectangles are drawn,
				// so no visible outline is shown during the drag.
				drawingContext.DrawRectangle(m_InvisibleBrush, m_InvisiblePen, outlineRectangle);
			}
		}

		/// <summary>
		/// ArrangeOverride
		/// </summary>
		/// <param name="finalSize">finalSize</param>
		/// <returns>Arranged Size</returns>
		protected override Size ArrangeOverride(Size finalSize) {
			//Arrange corner thumbs
			m_CornerThumbHelper.Arrange();

			return finalSize;
		}

		/// <summary>
		/// Draw all of the distance and size information for the element as it is being moved or resized.
		/// </summary>
		/// <param name="drawingContext">The DrawingContext object used to draw the information.</param>
		/// <param name="distanceFromTop">The distance in pixels from the element's top to the top of the ScreenGrid.</param>
		/// <param name="distanceFromLeft">The distance in pixels from the element's left edge to Screen's left edge.</param>
		protected virtual void DrawDistanceAndSizeInformation(DrawingContext drawingContext, double distanceFromTop, double distanceFromLeft) {
			if (SelectionService == null) {
				return;
			}
			//Don't draw over groups, only over single objects
			if (SelectionService.SelectionCount > 1 || m_LayoutObjectAdapter.RotationAngle != 0) {
				return;
			}
			//check options
			var options = CommandFacade.Instance.ScreenEditorOptions;
			if (options == null || !options.ShowSizeAndDistanceInformation) {
				return;
			}
			if (m_ShowSizeInfo) {
				DrawBottomSize(drawingContext);
				DrawRightSize(drawingContext);
			} else {
				DrawTopDistance(drawingContext, distanceFromTop);
				DrawRightDistance(drawingContext, distanceFromLeft);
				DrawLeftDistance(drawingContext, distanceFromLeft);
				DrawBottomDistance(drawingContext, distanceFromTop);
			}
		}

		/// <summary>
		/// Draws the positioning text with one fixed decimal point. 
		/// </summary>
		/// <param name="drawingContext">The DrawingContext used to draw the text.</param>
		/// <param name="positionValue">The value to draw.</param>
		/// <param name="position">The location of the text.</param>
		protected void DrawPositionText(DrawingContext drawingContext, double positionValue, Point position) {
			// The text is formatted in the current culture with one decimal place, so the decimal
			// separator depends on the user's locale.
			drawingContext.DrawText(new FormattedText(positionValue.ToString(DoubleFormatString),
										   CultureInfo.CurrentCulture,
										   FlowDirection.LeftToRight,
										   m_Typeface, FontSize, m_DistanceTextBrush, VisualTreeHelper.GetDpi(this).PixelsPerDip), position);
		}

		protected double FontSize {
			get {
				double idealFontSize = default(Double);
				Double zoom = GetZoomLevel();
				// The size is divided by the zoom so the text keeps about the same size on screen,
				// and the cast truncates it; e.g. a zoom of 2 gives 6, a zoom of 0.5 gives 24, and
				// a zoom of 3 gives 4, which is then raised to the minimum of 6.
				idealFontSize = (int)(12 / zoom);

				if (idealFontSize < MinDistanceInfoFontSize) {
					return MinDistanceInfoFontSize;
				}

				return idealFontSize;
			}
		}

		/// <summary>
		/// Draws the distance between the top of the Screen Grid and the top of the element on the X axis.
		/// </summary>
		/// <param name="drawingContext">The DrawingContext used to draw the text.</param>
		/// <param name="distanceFromTop">The distance in pixels from the element's top to the top of the ScreenGrid.</param>
		protected virtual void DrawTopDistance(DrawingContext drawingContext, double distanceFromTop) {
			drawingContext.DrawLine(m_DistanceRenderPen, new Point(m_LayoutObjectAdapter.Width / 2, -distanceFromTop), new Point(m_LayoutObjectAdapter.Width / 2, 0));
			DrawPositionText(drawingContext, distanceFromTop, new Point(m_LayoutObjectAdapter.Width / 2, -distanceFromTop / 2));
		}

		/// <summary>
		/// Draw the distance from the element to the left boundary of the screen.
		/// </summary>
		/// <param name="drawingContext">The DrawingContext object used to draw the information.</param>
		/// <param name="distanceFromLeft">The distance in pixels from the element's left edge to Screen's left edge.</param>
		protected void DrawLeftDistance(DrawingContext drawingContext, double distanceFromLeft) {
			drawingContext.DrawLine(m_DistanceRenderPen, new Point(-distanceFromLeft, m_LayoutObjectAdapter.Height / 2), new Point(0, m_LayoutObjectAdapter.Height / 2));
			DrawPositionText(drawingContext, distanceFromLeft, new Point(-distanceFromLeft / 2, m_LayoutObjectAdapter.Height / 2));
		}

		/// <summary>
		/// Draws the distance between the bottom of the Screen Grid and the bottom of the element on the X axis.
		/// </summary>
		/// <param name="drawingContext">The DrawingContext used to draw the text.</param>
		/// <param name="distanceFromTop">The distance in pixels from the element's top to the top of the ScreenGrid.</param>
		protected virtual void DrawBottomDistance(DrawingContext drawingContext, double distanceFromTop) {
			var screenGridHeight = m_ScreenService.ScreenHeight;
			// Space below the element is the screen height minus its top and its height; e.g. a
			// height of 600, a top of 100 and an element height of 50 give 450. The screen's
			// bottom edge sits at screenGridHeight - distanceFromTop in local coordinates, and the
			// text is centred halfway back along that gap.
			var distanceFromBottom = screenGridHeight - distanceFromTop - m_LayoutObjectAdapter.Height;
			DrawPositionText(drawingContext, distanceFromBottom, new Point(m_LayoutObjectAdapter.Width / 2, -distanceFromBottom / 2 + screenGridHeight - distanceFromTop));
			drawingContext.DrawLine(m_DistanceRenderPen, new Point(m_LayoutObjectAdapter.Width / 2, m_LayoutObjectAdapter.Height), new Point(m_LayoutObjectAdapter.Width / 2, screenGridHeight - distanceFromTop));
		}

		/// <summary>
		/// Draws the distance between the right of the Screen Grid and the right of the element on the X axis.
		/// </summary>
		/// <param name="drawingContext">The DrawingContext used to draw the text.</param>
		/// <param name="distanceFromLeft">The distance in pixels from the element's left edge to Screen's left edge.</param>
		protected virtual void DrawRightDistance(DrawingContext drawingContext, double distanceFromLeft) {
			var screenGridWidth = m_ScreenService.ScreenWidth;
			// Right-hand distance is the screen width minus the element's right edge. Positions
			// are in the adorner's own coordinates, so the screen's right edge lies at
			// screenGridWidth - distanceFromLeft; e.g. a width of 800 with the element at left 100
			// and right 300 gives a distance of 500, a line from x 200 to x 700, and text at x
			// 450.
			var distanceFromRight = screenGridWidth - m_LayoutObjectAdapter.Right;
			drawingContext.DrawLine(m_DistanceRenderPen, new Point(-distanceFromLeft + m_LayoutObjectAdapter.Right, m_LayoutObjectAdapter.Height / 2), new Point(screenGridWidth - distanceFromLeft, m_LayoutObjectAdapter.Height / 2));
			DrawPositionText(drawingContext, distanceFromRight, new Point(-distanceFromRight / 2 + screenGridWidth - distanceFromLeft, m_LayoutObjectAdapter.Height / 2));
		}

		/// <summary>
		/// Draws the size of the element's X Axis below the element's horizontal boundaries.
		/// </summary>
		/// <param name="drawingContext">The DrawingContext used to draw the text.</param>
		protected void DrawBottomSize(DrawingContext drawingContext) {
			const int offsetFromSide = 48;
			// The 48 px offset is divided by the zoom so that the dimension line stays a fixed
			// distance from the element on screen at any zoom level.
			var yDistance = offsetFromSide / GetZoomLevel();

			var formattedText
				= new FormattedText(m_LayoutObjectAdapter.Width.ToString(DoubleFormatString),
					CultureInfo.CurrentCulture,
					FlowDirection.LeftToRight,
					m_Typeface,
					FontSize,
					m_DistanceTextBrush,
					VisualTreeHelper.GetDpi(this).PixelsPerDip);

			// The text is centred horizontally under the element by subtracting half of its
			// measured width.
			var textDrawPoint = new Point(
				(m_LayoutObjectAdapter.Width / 2) - ((formattedText.Width) / 2),
				m_LayoutObjectAdapter.Height + (yDistance / 2));


			drawingContext.DrawText(formattedText, textDrawPoint);

			drawingContext.DrawLine(m_DistanceRenderPen,
				new Point(0, m_LayoutObjectAdapter.Height + (yDistance / 2)),
				new Point(m_LayoutObjectAdapter.Width, m_LayoutObjectAdapter.Height + (yDistance / 2)));

			drawingContext.DrawLine(m_DistanceRenderPen,
				new Point(0, m_LayoutObjectAdapter.Height),
				new Point(0, m_LayoutObjectAdapter.Height + yDistance));

			drawingContext.DrawLine(m_DistanceRenderPen,
				new Point(m_LayoutObjectAdapter.Width, m_LayoutObjectAdapter.Height),
				new Point(m_LayoutObjectAdapter.Width, m_LayoutObjectAdapter.Height + yDistance));
		}

		/// <summary>
		/// Draws the size of the element's Y Axis to the right of the element's vertical boundaries.
		/// </summary>
		/// <param name="drawingContext">The DrawingContext used to draw the text.</param>
		protected void DrawRightSize(DrawingContext drawingContext) {
			const int offsetFromSide = 48;
			// The same zoom-relative offset as in DrawBottomSize, applied on the X axis here.
			var xDistance = offsetFromSide / GetZoomLevel();

			var formattedText
				= new FormattedText(m_LayoutObjectAdapter.Height.ToString(DoubleFormatString),
					CultureInfo.CurrentCulture,
					FlowDirection.LeftToRight,
					m_Typeface,
					FontSize,
					m_DistanceTextBrush,
					VisualTreeHelper.GetDpi(this).PixelsPerDip);

			var textDrawPoint = new Point(m_LayoutObjectAdapter.Width + (xDistance / 2), (m_LayoutObjectAdapter.Height / 2) - (formattedText.Height / 2));

			drawingContext.DrawLine(m_DistanceRenderPen,
				new Point(m_LayoutObjectAdapter.Width + (xDistance / 2), 0),
				new Point(m_LayoutObjectAdapter.Width + (xDistance / 2), m_LayoutObjectAdapter.Height));

			drawingContext.DrawText(formattedText, textDrawPoint);

			drawingContext.DrawLine(m_DistanceRenderPen,
				new Point(m_LayoutObjectAdapter.Width, 0),
				new Point(m_LayoutObjectAdapter.Width + (xDistance), 0));

			drawingContext.DrawLine(m_DistanceRenderPen,
				new Point(m_LayoutObjectAdapter.Width, m_LayoutObjectAdapter.Height),
				new Point(m_LayoutObjectAdapter.Width + (xDistance), m_LayoutObjectAdapter.Height));
		}

		/// <summary>
		/// The screen editor service of the designer host.
		/// </summary>
		private IScreenEditor m_ScreenService {
			get {
				// The service is looked up once and then cached. While m_DesignerHost is null this
				// returns null, and callers such as DrawBottomDistance would then fail.
				if (m_screenEdit == null) {
					if (m_DesignerHost == null)
						return null;

					m_screenEdit = m_DesignerHost.GetService<IScreenEditor>();
				}

				return m_screenEdit;
			}
		}

		/// <summary>
		/// Gets the Zoom Level
		/// </summary>
		/// <returns>the Zoom Level</returns>
		protected double GetZoomLevel() {
			// Without a host or an editor service, the zoom falls back to 1, which keeps the
			// divisions by the zoom defined.
			if (m_DesignerHost == null) {
				return 1;
			}

			var screenEditor = m_DesignerHost.GetService(typeof(IScreenEditor)) as IScreenEditor;
			if (screenEditor == null) {
				return 1;
			}

			return screenEditor.GetActualZoom();
		}

		/// <summary>
		/// Dispose of the ModifyingRectangleAdorner
		/// </summary>
		public virtual void Dispose() {
			// The handlers are unhooked with new delegate instances; this works because delegate
			// removal compares the target and the method, not the reference.
			if (m_CornerThumbHelper != null) {
				m_CornerThumbHelper.ThumbDragStarted -= new DragStartedEventHandler(OnThumbDragStarted);
				m_CornerThumbHelper.ThumbDragDelta -= new DragDeltaEventHandler(OnThumbDragDelta);
				m_CornerThumbHelper.ThumbDragCompleted -= new DragCompletedEventHandler(OnThumbDragCompleted);
				((IDisposable)m_CornerThumbHelper).Dispose();
			}
			
		}

		void IDisposable.Dispose() {
			Dispose();
		}
	}

}
