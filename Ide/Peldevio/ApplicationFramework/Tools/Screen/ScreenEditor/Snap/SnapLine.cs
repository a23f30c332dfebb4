/*
 * Base class for one snap guide in the screen editor. Subclasses supply the distance and placement
 * rules through virtual hooks, and this class runs the shared search and drawing. UpdatePosition
 * scans the candidate rectangles and keeps the smallest distance. It lets SetPosition stretch
 * X1..Y2 over every rectangle found at that distance. The Line property then copies those
 * coordinates onto a WPF Line. CanSnap, GetVisibility and the AdjustWidth/AdjustHeight helpers use
 * the distance to decide whether a dragged or resized rectangle is pulled onto the guide.
 */
using Peldevio.ApplicationFramework.Controls.Layout;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
	public class SnapLine {
		protected Line m_SnapLine;
		private SnapLineStyles _snapLineStyle;
		private SnapDirection _snapDirection;
		/// <summary>
		/// Best distance found so far in the current UpdatePosition pass; +Infinity means no
		/// candidate yet.
		/// </summary>
		private double _currentDistance;
		/// <summary>
		/// Stays 0 until set, so CanSnap then accepts only a distance of 0 or less.
		/// </summary>
		private double _snappingDistance;
		/// <summary>
		/// Endpoints of the guide; NaN means not placed, which Line and the Set*Position helpers
		/// test for.
		/// </summary>
		private double _x1;
		private double _x2;
		private double _y1;
		private double _y2;

		public SnapLine() {
			m_SnapLine = new Line() { StrokeThickness = 1.0, StrokeStartLineCap = PenLineCap.Flat, StrokeEndLineCap = PenLineCap.Flat, Stroke = Brushes.Blue, Visibility = Visibility.Hidden };
			ResetVariables();
		}

		public SnapLine(SnapLineStyles snapLineStyle)
			: this() {
			_snapLineStyle = snapLineStyle;
		}

		public SnapLine(SnapLineStyles snapLineStyle, SnapDirection snapDirection)
			: this(snapLineStyle) {
			_snapDirection = snapDirection;
		}

		public SnapDirection SnapDirection {
			get { return _snapDirection; }
			set { _snapDirection = value; }
		}

		/// <summary>
		/// The base returns +Infinity, so a plain SnapLine never snaps and GetVisibility keeps it
		/// hidden.
		/// </summary>
		public virtual double GetDistanceToSnapLine(Rect desiredBoundingRectangle) {
			return double.PositiveInfinity;
		}

		/// <summary>
		/// A NaN distance never snaps. For example, SnappingDistance 4 accepts 3 or 4 but rejects
		/// 4.5.
		/// </summary>
		public virtual bool CanSnap(Rect desiredBoundingRectangle) {
			double distanceToSnapLine = GetDistanceToSnapLine(desiredBoundingRectangle);
			return !double.IsNaN(distanceToSnapLine) && distanceToSnapLine <= SnappingDistance;
		}

		/// <summary>
		/// Distance from one candidate rectangle, used by UpdatePosition to rank candidates; lower
		/// wins.
		/// </summary>
		protected virtual double GetDistance(Rect rectangleToSnapTo, Rect desiredBoundingRect) {
			return double.PositiveInfinity;
		}

		/// <summary>
		/// Lets a subclass refuse some resize corners; the provider's corner overload and
		/// AdjustWidth/AdjustHeight filter on it.
		/// </summary>
		public virtual bool CanSnapToCorner(Corner corner) {
			return true;
		}

		/// <summary>
		/// Returns the guide to its unplaced state. UpdatePosition also calls it mid-scan when a
		/// strictly closer rectangle appears, so spans built from farther rectangles are dropped.
		/// </summary>
		private void ResetVariables() {
			X1 = Double.NaN;
			X2 = Double.NaN;
			Y1 = Double.NaN;
			Y2 = Double.NaN;
			_currentDistance = double.PositiveInfinity;
		}

		protected virtual void SetPosition(Rect rectangleToSnapTo, Rect desiredBoundingRect) { }

		/// <summary>
		/// Grows X1/X2 to span both rectangles. After a reset X1 and X2 are NaN, so the first
		/// call takes the NaN branch and sets them directly from minX and maxX.
		/// </summary>
		protected void SetHorizontalPosition(Rect rectangleToSnapTo, Rect desiredBoundingRect) {
			var minX = Math.Min(rectangleToSnapTo.Left, desiredBoundingRect.Left);
			X1 = Double.IsNaN(X1) ? minX : Math.Min(X1, minX);

			var maxX = Math.Max(rectangleToSnapTo.Right, desiredBoundingRect.Right);
			X2 = Double.IsNaN(X2) ? maxX : Math.Max(X2, maxX);
		}

		/// <summary>
		/// Same growth rule as SetHorizontalPosition, applied to the Y axis.
		/// </summary>
		protected void SetVerticalPosition(Rect rectangleToSnapTo, Rect desiredBoundingRect) {
			var minY = Math.Min(rectangleToSnapTo.Top, desiredBoundingRect.Top);
			Y1 = Double.IsNaN(Y1) ? minY : Math.Min(Y1, minY);

			var maxY = Math.Max(rectangleToSnapTo.Bottom, desiredBoundingRect.Bottom);
			Y2 = Double.IsNaN(Y2) ? maxY : Math.Max(Y2, maxY);
		}

		/// <summary>
		/// Example with distances 5, 3, 3: 5 beats +Infinity and is placed; 3 is strictly closer,
		/// so the span is reset and rebuilt from that rectangle; the second 3 ties, so SetPosition
		/// widens the span to cover both. Larger or NaN distances are skipped.
		/// </summary>
		public void UpdatePosition(Rect desiredBoundingRect, IList<Rect> boundingRectangles) {
			ResetVariables();
			foreach (var rectangleToSnapTo in boundingRectangles) {
				var distance = GetDistance(rectangleToSnapTo, desiredBoundingRect);
				if (!double.IsNaN(_currentDistance)) {
					if (!(distance <= _currentDistance)) continue;
					// A tie keeps the accumulated span; only a strictly smaller distance discards
					// it.
					if (distance < _currentDistance) ResetVariables();
				}

				_currentDistance = distance;
				SetPosition(rectangleToSnapTo, desiredBoundingRect);
			}
		}

		public double SnappingDistance {
			get { return _snappingDistance; }
			set {
				if (_snappingDistance == value)	return;
				_snappingDistance = value;
			}
		}

		public double X1 {
			get { return _x1; }
			set {
				if (_x1 == value) return;
				_x1 = value;
			}
		}

		public double X2 {
			get { return _x2; }
			set {
				if (_x2 == value) return;
				_x2 = value;
			}
		}

		public double Y1 {
			get { return _y1; }
			set {
				if (_y1 == value) return;
				_y1 = value;
			}
		}

		public double Y2 {
			get { return _y2; }
			set {
				if (_y2 == value) return;
				_y2 = value;
			}
		}

		public SnapLineStyles SnapLineStyle {
			get { return _snapLineStyle; }
			set {
				if (_snapLineStyle == value) return;
				_snapLineStyle = value;
			}
		}

		public Line Line {
			get {
				// Only finite coordinates are copied; otherwise the Line keeps its previous
				// coordinates, for example after a pass that placed nothing.
				if(!Double.IsNaN(X1) && !Double.IsNaN(Y1) && !Double.IsNaN(X2) && !Double.IsNaN(Y2) && !Double.IsInfinity(X1) && !Double.IsInfinity(Y1) && !Double.IsInfinity(X2) && !Double.IsInfinity(Y2)) {
					m_SnapLine.X1 = X1;
					m_SnapLine.Y1 = Y1;
					m_SnapLine.X2 = X2;
					m_SnapLine.Y2 = Y2;
				}
				return m_SnapLine;
			}
			set {
				if (m_SnapLine == value) return;
				m_SnapLine = value;
			}
		}

		/// <summary>
		/// Shown only when the rectangle lies exactly on the guide, not merely within
		/// SnappingDistance.
		/// </summary>
		public virtual Visibility GetVisibility(Rect snappingRect) {
			if (GetDistanceToSnapLine(snappingRect) == 0)
				return Visibility.Visible;
			return Visibility.Hidden;
		}

		/// <summary>
		/// Empty hooks; subclasses override them to move or resize rectangles toward the guide.
		/// </summary>
		public virtual void AdjustSnappingRect(Rect desiredBoundingRect, ref Rect snappingRect) { }

		public virtual void AdjustSize(Corner corner, Rect boundingRectangle, ref Rect newBoundingRectangle) { }

		protected virtual double GetDeltaWidth(Rect oldBoundingRectangle) {
			return 0;
		}

		/// <summary>
		/// Acts only when the corner is allowed and the new rectangle is within snapping range. It
		/// then moves the rectangle to newLocation and sets width to the old width plus the
		/// subclass delta, leaving height unchanged.
		/// </summary>
		protected void AdjustWidth(Corner corner, Rect oldBoundingRectangle, Point newLocation, ref Rect newBoundingRectangle) {
			if (CanSnapToCorner(corner)) {
				if (CanSnap(newBoundingRectangle)) {
					newBoundingRectangle.Location = newLocation;
					newBoundingRectangle.Size = new Size(CorrectSize(oldBoundingRectangle.Width + GetDeltaWidth(oldBoundingRectangle)), newBoundingRectangle.Height);
				}
			}
		}

		/// <summary>
		/// Keeps the size positive. For example, old width 10 with delta -15 gives -5, which is
		/// stored as 1; a result of 0 also becomes 1.
		/// </summary>
		private double CorrectSize(double size) {
			return size > 0 ? size : 1;
		}

		/// <summary>
		/// Height counterpart of AdjustWidth; the width is kept.
		/// </summary>
		protected void AdjustHeight(Corner corner, Rect oldBoundingRectangle, Point newLocation, ref Rect newBoundingRectangle) {
			if (CanSnapToCorner(corner)) {
				if (CanSnap(newBoundingRectangle)) {
					newBoundingRectangle.Location = newLocation;
					newBoundingRectangle.Size = new Size(newBoundingRectangle.Width, CorrectSize(oldBoundingRectangle.Height + GetDeltaHeight(oldBoundingRectangle)));
				}
			}
		}

		protected virtual double GetDeltaHeight(Rect oldBoundingRectangle) {
			return 0;
		}
	}
}
