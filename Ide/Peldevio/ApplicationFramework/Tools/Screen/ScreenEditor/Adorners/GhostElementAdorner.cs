using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap;
using Core.Component.Api.Design;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
	/// <summary>
	/// Adorner class for a GhostElement.
	/// </summary>
	public class GhostElementAdorner : AdornerBase
	{
		#region Fields
		/// <summary>
		/// Minimum width and height of a screen object.
		/// </summary>
		protected const int MinimumSize = 2;
		
		/// <summary>
		/// Canvas that contains the ghost element.
		/// </summary>
		private Canvas ghostCanvas;
		
		/// <summary>
		/// Adapter of the adorned element.
		/// </summary>
		protected ILayoutObjectAdapter m_AdornedLayoutAdapter;
		
		/// <summary>
		/// Adapter of the ghost element.
		/// </summary>
		protected ILayoutObjectAdapter m_GhostLayoutAdapter;

		/// <summary>
		/// The ghost element start position.
		/// </summary>
		protected Point m_GhostElementStartPosition;

		/// <summary>
		/// List of corner points for the bounding boxes of all screen elements.
		/// </summary>
		private IList<Rect> m_boundingRectangles;

		/// <summary>
		/// The rectangle representing the ghost element.
		/// </summary>
		private readonly Rectangle m_GhostRectangle;

		/// <summary>
		/// The mouse down position.
		/// </summary>
		protected Point m_MouseDownPosition;
		#endregion // Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="GhostElementAdorner"/> class.
		/// </summary>
		/// <param name="adornedElement">The adorned element.</param>
		/// <param name="designerHost">The designer host.</param>
		public GhostElementAdorner(
			UIElement adornedElement, 
			IPeldevioDesignerHost designerHost)
			:base (adornedElement, designerHost)
		{
			m_AdornedLayoutAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(AdornedElement);

			m_GhostRectangle = new Rectangle();
			// Both sides are kept at least MinimumSize, so a zero-width or zero-height object
			// (such as a straight line) still gives a ghost that can be seen and hit-tested.
			m_GhostRectangle.Height = Math.Max(m_AdornedLayoutAdapter.BoundingHeight, MinimumSize);
			m_GhostLayoutAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(m_GhostRectangle);

			m_GhostRectangle.Width = Math.Max(m_AdornedLayoutAdapter.BoundingWidth, MinimumSize);
			Canvas.SetLeft(m_GhostRectangle, m_AdornedLayoutAdapter.Left);
			Canvas.SetTop(m_GhostRectangle, m_AdornedLayoutAdapter.Top);
			m_GhostRectangle.AllowDrop = true;

			// The brush draws the live adorned element, so the ghost looks like the object without
			// copying it. AutoLayoutContent off keeps the brush from re-laying out the element
			// while it is painted.
			VisualBrush overlayedBrush = new VisualBrush(AdornedElement);
			overlayedBrush.AutoLayoutContent = false;
			m_GhostRectangle.Fill = overlayedBrush;
			m_GhostRectangle.Opacity = 0.7;
			// Read through the ghost adapter after Canvas.SetLeft/SetTop, so the start point
			// matches the coordinates later writes to GhostElementLeft/Top use.
			m_GhostElementStartPosition = new Point(m_GhostLayoutAdapter.Left, m_GhostLayoutAdapter.Top);
			
			// Must run before the canvas is used below; an override has to set the ghost canvas or
			// the Add call fails.
			SetupGhostCanvas();
			
			GhostCanvas.Children.Add(m_GhostRectangle);
			
			// Registering the canvas as a visual child is what makes it render and arrange inside
			// the adorner.
			m_VisualChildren.Add(GhostCanvas);
		}
		#endregion // Constructors
		

		#region Methods
		/// <summary>
		/// Prepare the canvas that acts as parent for the ghost element.
		/// </summary>
		protected virtual void SetupGhostCanvas()
		{
			ghostCanvas = new Canvas();
			// Clipping keeps the ghost from drawing outside the adorner while it is dragged past
			// the edges.
			ghostCanvas.ClipToBounds = true;
			ghostCanvas.Opacity = 0.7;
			// A transparent background, unlike none, makes the whole canvas hit-testable and so
			// keeps receiving mouse events; freezing it cuts change-tracking cost.
			ghostCanvas.Background = new SolidColorBrush(Colors.Transparent);
			ghostCanvas.Background.Freeze();
		}

		/// <summary>
		/// Gets or sets the canvas that contains the ghost element.
		/// </summary>
		/// <value>The ghost canvas.</value>
		protected Canvas GhostCanvas
		{
			get
			{
				return this.ghostCanvas;
			}

			set
			{
				if (this.ghostCanvas == value)
				{
					return;
				}

				this.ghostCanvas = value;
			}
		}

		/// <summary>
		/// Gets the delta position.
		/// </summary>
		/// <param name="currentPosition">The current position.</param>
		/// <returns>The delta position.</returns>
		protected Point GetDeltaPosition(Point currentPosition)
		{
			// Deltas are measured from the mouse-down point, not from the previous move, so
			// rounding or snapping never adds up over a drag. Example: mouse down at (100,50), now
			// at (130,45), start (20,20) gives a raw position of (50,15) before snapping.
			var deltaX = currentPosition.X - m_MouseDownPosition.X;
			var deltaY = currentPosition.Y - m_MouseDownPosition.Y;

			var position = new Point(
				m_GhostElementStartPosition.X + deltaX,
				m_GhostElementStartPosition.Y + deltaY);

			// The raw position is passed to the snap service with the ghost's size, so edges on
			// both sides can snap. The result is turned back into a delta from the start point, so
			// callers move by the snapped amount and not the mouse amount.
			var snapPosition = GetSnapPosition(new Rect(position, new Size(m_GhostLayoutAdapter.BoundingWidth, m_GhostLayoutAdapter.BoundingHeight)));

			deltaX = snapPosition.X - m_GhostElementStartPosition.X;
			deltaY = snapPosition.Y - m_GhostElementStartPosition.Y;

			return new Point(deltaX, deltaY);
		}

		/// <summary>
		/// Gets the <see cref="IScreenEditorCommands"/> interface for the designer host.
		/// </summary>
		protected IScreenEditorCommands ScreenEditorCommands
		{
			get
			{
				return DesignerHost.GetService<IScreenEditorCommands>();
			}
		}

		/// <summary>
		/// Updates the position of the ghost element.
		/// </summary>
		/// <param name="currentPosition">The current position of the mouse.</param>
		protected virtual void UpdatePosition(Point currentPosition)
		{
			var deltaPosition = GetDeltaPosition(currentPosition);

			GhostElementLeft = m_GhostElementStartPosition.X + deltaPosition.X;

			GhostElementTop = m_GhostElementStartPosition.Y + deltaPosition.Y;
		}

		#region Services

		/// <summary>
		/// Gets selection service for the designer host.
		/// </summary>
		protected ISelectionService SelectionService
		{
			get
			{
				return m_DesignerHost != null ? m_DesignerHost.GetService(typeof(ISelectionService)) as ISelectionService : null;
			}
		}
		#endregion // Services

		#endregion // Methods

		#region Snapping + Bounding
		/// <summary>
		/// Gets or sets the ghost element left.
		/// </summary>
		/// <value>The ghost element left.</value>
		protected virtual double GhostElementLeft
		{
			get
			{
				return this.m_GhostLayoutAdapter.Left;
			}

			set
			{
				// Brings the layout up to date first, so the adapter reads and writes the ghost's
				// current arranged position.
				if(!IsArrangeValid)
				{ 
					UpdateLayout();
				}
				// Skips writing an unchanged value so a mouse move that does not change the
				// position causes no layout work.
				if (value == this.m_GhostLayoutAdapter.Left)
				{
					return;
				}

				this.m_GhostLayoutAdapter.Left = value;
			}
		}

		/// <summary>
		/// Gets or sets the ghost element top.
		/// </summary>
		/// <value>The ghost element top.</value>
		protected virtual double GhostElementTop
		{
			get
			{
				return this.m_GhostLayoutAdapter.Top;
			}

			set
			{
				if (!IsArrangeValid)
				{
					UpdateLayout();
				}
				if (value == this.m_GhostLayoutAdapter.Top)
				{
					return;
				}

				this.m_GhostLayoutAdapter.Top = value;
			}
		}

		/// <summary>
		/// Gets the ghost element.
		/// </summary>
		/// <value>The ghost element.</value>
		protected FrameworkElement GhostElement
		{
			get
			{
				return this.m_GhostRectangle;
			}
		}

		/// <summary>
		/// Gets the snapped position.
		/// </summary>
		/// <param name="boundingRectangle">The bounding rectangle.</param>
		/// <returns>The <see cref="Point"/>.</returns>
		protected Point GetSnapPosition(Rect boundingRectangle)
		{
			ISnapService snapService = m_DesignerHost.GetService(typeof(ISnapService)) as ISnapService;
			if (snapService != null)
			{
				// The bounding list is only filled by UpdateBoundingRectangles, so that must run
				// before a drag starts.
				return snapService.GetSnapPosition(boundingRectangle, m_boundingRectangles);
			}
			
			// With no snap service the ghost follows the mouse exactly.
			return boundingRectangle.TopLeft;
		}

		/// <summary>
		/// Hide snaplines that may be shown during ghosting of a screen object.
		/// </summary>
		protected void HideSnapLines()
		{
			ISnapService snapService = m_DesignerHost.GetService(typeof(ISnapService)) as ISnapService;
			if (snapService != null)
			{
				snapService.SnapLineVisibility = Visibility.Hidden;
			}
		}

		/// <summary>
		/// Update list of bounding rectangles (rectangles of all screen elements on the screen).
		/// </summary>
		/// <param name="boundingRectToBeExcluded">Bounding rectangle to exclude.</param>
		protected void UpdateBoundingRectangles(Rect boundingRectToBeExcluded)
		{
			if (this.ScreenDesignerView != null)
			{
				m_boundingRectangles = this.ScreenDesignerView.GetBoundingBoxes();
				// Drops the dragged object's own box so the ghost does not snap to where the
				// object started. Remove matches by value and drops only the first equal Rect, so
				// a second object with the exact same bounds stays a snap target.
				m_boundingRectangles.Remove(boundingRectToBeExcluded);
			}
			else
			{
				// An empty list keeps snapping going with no targets when there is no designer
				// view.
				m_boundingRectangles = new List<Rect>();
			}
		}
		#endregion // Snapping + Bounding
        
		#region Overrides of FrameworkElement

		/// <summary>
		/// Implement this method to supply logic for the positioning of child elements contained by this element.
		/// </summary>
		/// <param name="finalSize">The size that the object should use to arrange itself and its children.</param>
		/// <returns>An implementation of the <see cref="M:System.Windows.Documents.Adorner.ArrangeOverride(System.Windows.Size)"/> method 
		/// for a custom <see cref="T:System.Windows.Documents.Adorner"/> that supplies the size of the arranged <see cref="T:System.Windows.Documents.Adorner"/>.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			if (this.AdornedElement is Line)
			{
				Rect rect = new Rect(finalSize);

				// Shifting by minus the adorned element's canvas position cancels the offset a
				// Line gets from its own Canvas.Left/Top, so the ghost canvas lines up with the
				// screen origin. NaN (position never set) counts as no offset, otherwise the
				// arrange rect would become NaN.
				double horizontalOffset = -Canvas.GetLeft(AdornedElement);
				if (Double.IsNaN(horizontalOffset))
				{
					horizontalOffset = 0.0;
				}

				double verticalOffset = -Canvas.GetTop(AdornedElement);
				if (Double.IsNaN(verticalOffset))
				{
					verticalOffset = 0.0;
				}

				rect.Offset(horizontalOffset, verticalOffset);

				ghostCanvas.Arrange(rect);

				return finalSize;
			}

			return base.ArrangeOverride(finalSize);
		}
		#endregion // Overrides of FrameworkElement
	}
}
