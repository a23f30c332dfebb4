/*
 * Owns the editor's set of nine snap guides (four edges, four paddings and a horizontal centre)
 * and refreshes them against other controls' rectangles on request. Both GetNearestSnapLines
 * overloads run UpdatePosition on every guide in SnapLines. The corner overload then keeps only
 * the guides that accept that corner.
 */
using System.Collections.Generic;
using System.Windows;
using Peldevio.ApplicationFramework.Controls.Layout;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
	public class SnapLineProvider {
		/// <summary>
		/// Updates iterate this list, so replacing it through SnapLines changes which guides are
		/// updated; the readonly fields below still point at the constructor's instances.
		/// </summary>
		private List<SnapLine> _snapLines;

		public SnapLineProvider() {
			_snapLines = new List<SnapLine>();

			#region Snap line generation
			_left = new LeftSnapLine();
			_right = new RightSnapLine();
			_top = new TopSnapLine();
			_bottom = new BottomSnapLine();

			_leftPadding = new LeftPaddingSnapLine();
			_rightPadding = new RightPaddingSnapLine();
			_topPadding = new TopPaddingSnapLine();
			_bottomPadding = new BottomPaddingSnapLine();

			_horizontalCenter = new HorizontalCenterSnapLine();

			_snapLines.Add(_left);
			_snapLines.Add(_right);
			_snapLines.Add(_top);
			_snapLines.Add(_bottom);

			_snapLines.Add(_leftPadding);
			_snapLines.Add(_rightPadding);
			_snapLines.Add(_topPadding);
			_snapLines.Add(_bottomPadding);

			_snapLines.Add(_horizontalCenter);
			#endregion
		}

		public List<SnapLine> SnapLines {
			get { return _snapLines; }
			set {
				if (_snapLines == value) return;
				_snapLines = value;
			}
		}

		#region Snap line references
		private readonly SnapLine _left;

		private readonly SnapLine _top;

		private readonly SnapLine _right;

		private readonly SnapLine _bottom;

		private readonly SnapLine _leftPadding;

		private readonly SnapLine _rightPadding;

		private readonly SnapLine _topPadding;

		private readonly SnapLine _bottomPadding;

		private readonly SnapLine _horizontalCenter;
		#endregion

		private void UpdateSnappingRectAndPosition(Rect desiredBoundingRect, IList<Rect> boundingRectangles) {
			foreach (SnapLine snapLine in SnapLines) {
				snapLine.UpdatePosition(desiredBoundingRect, boundingRectangles);
			}
		}

		public IList<SnapLine> GetNearestSnapLines(Rect desiredBoundingRect, IList<Rect> boundingRectangles) {
			// With no rectangles no update runs, so the guides keep their previous positions and a
			// new empty list is returned.
			if (boundingRectangles.Count == 0) return new List<SnapLine>();

			UpdateSnappingRectAndPosition(desiredBoundingRect, boundingRectangles);

			// Returns the shared list itself, not a copy, so a caller that changes it changes the
			// provider's guide set.
			return SnapLines;
		}

		public IList<SnapLine> GetNearestSnapLines(Corner corner, Rect desiredBoundingRect, IList<Rect> boundingRectangles) {
			List<SnapLine> snapLines = new List<SnapLine>();
			// Filters into a fresh list, so SnapLines itself is not altered.
			foreach (SnapLine snapLine in GetNearestSnapLines(desiredBoundingRect, boundingRectangles)) {
				if(snapLine.CanSnapToCorner(corner)) {
					snapLines.Add(snapLine);
				}
			}
			return snapLines;
		}
	}
}
