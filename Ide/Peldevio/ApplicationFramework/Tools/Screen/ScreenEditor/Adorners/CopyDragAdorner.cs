/*
 * Shows a half-transparent copy of the selected designer components and lets the user drag it with
 * WPF drag and drop to place copies on the screen. The constructor fills a selection canvas with
 * one rectangle per selected element, each painted with a visual brush of that element, and hooks
 * the ghost canvas events. A mouse move with the left button down saves and clears the selection,
 * then runs a blocking DoDragDrop with the screen data object. During the drag, DragOver moves the
 * preview and Drop adds the content at an offset. EndDrag then restores the earlier selection
 * unless a drop happened.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Component.Api.Design;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
	public class CopyDragAdorner : GhostElementAdorner
	{
		/// <summary>
		/// Holds the preview rectangles, so they all move together when the canvas is repositioned
		/// during a drag.
		/// </summary>
		private Canvas selectionCanvas;

		/// <summary>
		/// Set by Drop, then read and cleared by RestoreSelection once the drag ends.
		/// </summary>
		private bool isDropped;

		/// <summary>
		/// Selection saved by StartDragDrop just before it clears the selection, so it can be put
		/// back if the drag is cancelled.
		/// </summary>
		private ICollection previousSelection;

		/// <summary>
		/// Reset to (2, 2) at each drag start, matching where SetupSelectionCanvasSize first places
		/// the selection canvas.
		/// </summary>
		private Point selectionStartOffset;
		
		public CopyDragAdorner(UIElement adornedElement, IPeldevioDesignerHost designerHost) : base(adornedElement, designerHost)
		{
			this.previousSelection = null;
			// Must run before the next line, because it creates selectionCanvas; with no selection
			// service the canvas stays empty.
			this.CreateSelectionCanvas();
			GhostCanvas.Children.Add(selectionCanvas);
			this.AttachEvents();
		}

		protected override void SetupGhostCanvas()
		{
			base.SetupGhostCanvas();
			// Needed so the ghost canvas raises DragEnter, DragOver and Drop.
			this.GhostCanvas.AllowDrop = true;
		}

		private void CreateSelectionCanvas()
		{
			selectionCanvas = new Canvas();
			ISelectionService selectionService = base.SelectionService;
			if (selectionService != null)
			{
				this.SetupSelectionCanvasSize();
				selectionCanvas.Background = new SolidColorBrush(Colors.Transparent);
				DependencyObjectExtensions.FreezeFreezable(selectionCanvas.Background);
				selectionCanvas.ClipToBounds = true;
				selectionCanvas.Opacity = 0.5;
				this.AddSelectedItems(selectionService.GetSelectedComponents());
			}
		}

		private void AddSelectedItems(ICollection components)
		{
			IEnumerator enumerator = components.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					// Every selected component must be a UIElement, or this cast throws.
					UIElement element = (UIElement)enumerator.Current;
					// The screen itself is skipped so that only its child elements are previewed.
					if (element is IScreen)
					{
						continue;
					}
					VisualBrush visualBrush = new VisualBrush(element);
					Rectangle rectangle = new Rectangle();
					rectangle.AllowDrop = true;
					rectangle.Fill = visualBrush;
					ILayoutObjectAdapter layoutObjectAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(element);
					// Sizes have a floor of 20, so an element 5 wide and 40 high gets a 20 by 40
					// rectangle.
					rectangle.Height = Math.Max(layoutObjectAdapter.BoundingHeight, 20.0);
					rectangle.Width = Math.Max(layoutObjectAdapter.BoundingWidth, 20.0);
					System.Windows.Controls.Canvas.SetTop(rectangle, ((ILayoutObjectAdapterCF)layoutObjectAdapter).Top);
					System.Windows.Controls.Canvas.SetLeft(rectangle, ((ILayoutObjectAdapterCF)layoutObjectAdapter).Left);
					rectangle.Opacity = 0.7;
					visualBrush.AutoLayoutContent = false;
					// Copies the element's z-index so overlapping previews stack the same way as
					// the originals.
					Panel.SetZIndex(rectangle, Panel.GetZIndex(element));
					selectionCanvas.Children.Add(rectangle);
				}
			}
			finally
			{
				// Disposes the enumerator as a foreach loop would, even if a cast or layout call
				// throws.
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		private void SetupSelectionCanvasSize()
		{
			selectionCanvas.Height = Canvas.Height;
			selectionCanvas.Width = Canvas.Width;
			// This 2-pixel inset matches selectionStartOffset, so the first drag update does not
			// make the preview jump.
			System.Windows.Controls.Canvas.SetLeft(selectionCanvas, 2.0);
			System.Windows.Controls.Canvas.SetTop(selectionCanvas, 2.0);
		}

		private void AttachEvents()
		{
			GhostCanvas.DragEnter += new DragEventHandler(OnGhostCanvasDragEnter);
			GhostCanvas.Drop += new DragEventHandler(OnGhostCanvasDrop);
			GhostCanvas.PreviewMouseMove += new MouseEventHandler(OnGhostCanvasPreviewMouseMove);
			GhostCanvas.DragOver += new DragEventHandler(OnGhostCanvasDragOver);
			GhostCanvas.DragLeave += new DragEventHandler(OnGhostCanvasDragLeave);
		}

		private void DetachEvents()
		{
			// Removing a new delegate works because delegates compare equal by target and method.
			GhostCanvas.DragEnter -= new DragEventHandler(OnGhostCanvasDragEnter);
			GhostCanvas.Drop -= new DragEventHandler(OnGhostCanvasDrop);
			GhostCanvas.PreviewMouseMove -= new MouseEventHandler(OnGhostCanvasPreviewMouseMove);
			GhostCanvas.DragOver -= new DragEventHandler(OnGhostCanvasDragOver);
			GhostCanvas.DragLeave -= new DragEventHandler(OnGhostCanvasDragLeave);
		}

		private void OnGhostCanvasDrop(object _sender, DragEventArgs _event)
		{
			// Start position minus the current ghost position. For example, a start of (100, 50)
			// and a ghost at (130, 80) give (-30, -30), which AddContent applies as a delta.
			Point offset = new Point(base.m_GhostElementStartPosition.X - base.GhostElementLeft, base.m_GhostElementStartPosition.Y - base.GhostElementTop);
			base.ScreenDesignerView.AddContent(_event.Data, SetElementPositionEnum.UseDeltaOffset, offset, true, TextsIde.CopyDragAdorner_DropObject);
			// Stops RestoreSelection from overwriting the selection after a drop.
			isDropped = true;
		}

		private void OnGhostCanvasDragEnter(object _sender, DragEventArgs _event)
		{
			selectionCanvas.Visibility = Visibility.Visible;
			GhostCanvas.Visibility = Visibility.Visible;
		}

		private void OnGhostCanvasDragLeave(object _sender, DragEventArgs _event)
		{
			selectionCanvas.Visibility = Visibility.Hidden;
			GhostElement.Visibility = Visibility.Hidden;
		}

		private void OnGhostCanvasDragOver(object _sender, DragEventArgs _event)
		{
			Point position = _event.GetPosition(GhostCanvas);
			UpdatePosition(position);
		}

		protected override void UpdatePosition(Point currentPosition)
		{
			base.UpdatePosition(currentPosition);
			Point deltaPosition = GetDeltaPosition(currentPosition);
			// The preview follows the ghost element: the base delta is added to the start offset.
			System.Windows.Controls.Canvas.SetLeft(selectionCanvas, selectionStartOffset.X + deltaPosition.X);
			System.Windows.Controls.Canvas.SetTop(selectionCanvas, selectionStartOffset.Y + deltaPosition.Y);
		}

		private void OnGhostCanvasPreviewMouseMove(object _sender, MouseEventArgs _event)
		{
			if (!IsLeftButtonPressed)
			{
				return;
			}
			// DoDragDrop blocks until the drop or cancel, so EndDrag runs only after the whole
			// operation.
			this.InitializeDragStart(_event);
			StartDragDrop();
			this.EndDrag();
		}

		private void InitializeDragStart(MouseEventArgs _event)
		{
			m_MouseDownPosition = _event.GetPosition(GhostCanvas);
			selectionStartOffset = new Point(2.0, 2.0);
			m_GhostElementStartPosition = new Point(((ILayoutObjectAdapterCF)m_GhostLayoutAdapter).Left, ((ILayoutObjectAdapterCF)m_GhostLayoutAdapter).Top);
			UpdateBoundingRectangles(Rect.Empty);
		}

		private void EndDrag()
		{
			if (ScreenEditorCommands == null)
			{
				return;
			}
			this.HideSnapLines();
			// Runs after the drop decision, because it depends on isDropped.
			this.RestoreSelection();
			ScreenEditorCommands.FinalizeMove();
		}

		private void RestoreSelection()
		{
			if (!isDropped)
			{
				ISelectionService selectionService = base.SelectionService;
				if (selectionService != null)
				{
					selectionService.SetSelectedComponents(previousSelection);
				}
			}
			// Cleared for the next drag, whatever happened in this one.
			isDropped = false;
		}

		private bool IsLeftButtonPressed
		{
			get
			{
				if (Mouse.LeftButton == MouseButtonState.Pressed)
				{
					return true;
				}
				return false;
			}
		}

		private void StartDragDrop()
		{
			IScreenDataObject screenDataObject = ScreenDesignerView.GetScreenDataObject();
			ISelectionService selectionService = base.SelectionService;
			if (selectionService != null)
			{
				previousSelection = selectionService.GetSelectedComponents();
				// Clearing the selection before the drag stops the originals from showing as
				// selected while the copy preview moves.
				selectionService.SetSelectedComponents(null);
			}
			DragDrop.DoDragDrop(GhostCanvas, screenDataObject, DragDropEffects.Copy);
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// Shifts the ghost canvas back by the adorned element's position, so its origin lines
			// up with the design canvas, and sizes it to that canvas.
			GhostCanvas.Arrange(new Rect(-((ILayoutObjectAdapterCF)m_AdornedLayoutAdapter).Left, -((ILayoutObjectAdapterCF)m_AdornedLayoutAdapter).Top, Canvas.ActualWidth, Canvas.ActualHeight));
			return base.ArrangeOverride(Canvas.RenderSize);
		}
	}
}
