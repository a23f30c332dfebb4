using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using System.Drawing;
using System.ComponentModel;
using Core.Api.Service;
using Keys = System.Windows.Forms.Keys;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	#region Class TerminalNavigationStrategy

	/// <summary>
	/// Navigation strategy that moves focus to the nearest selectable control in the direction of the pressed key
	/// </summary>
	public class TerminalNavigationStrategy : NavigationStrategy
	{
		//member variables
		IComponent m_CurrentComponent;
		private readonly ISecurityServiceCF m_SecurityService;
		private readonly IScreenManager m_ScreenManager;
		/// <summary>
		/// Search rectangles extend this far right or down instead of to the screen edge. Example:
		/// a control with Right = 200 searching Right gets x from 200 to 65735.
		/// </summary>
		const int SEARCH_AREA_WIDTH = UInt16.MaxValue;
		const int SEARCH_AREA_HEIGHT = UInt16.MaxValue;

		/// <summary>
		/// Constructor
		/// </summary>
		public TerminalNavigationStrategy(BaseObjectList controls, Control.ControlCollection controlCollection)
			: this(controls, controlCollection, ServiceContainerCF.GetService<ISecurityServiceCF>(), ServiceContainerCF.GetService<IScreenManager>())
		{ }

        private readonly List<IComponent> m_Controls = new List<IComponent>();

        /// <summary>
        /// Constructor
        /// </summary>
        internal TerminalNavigationStrategy(BaseObjectList controls, Control.ControlCollection controlCollection, ISecurityServiceCF securityService, IScreenManager screenManager)
		{
			//check for nulls
			if (controls != null)
				foreach ( BaseObject component in controls )
					m_Controls.Add( component );

			// Both collections feed one list, so BaseObjects and Controls are searched and ranked
			// together.
			if (controlCollection != null)
				foreach ( Control component in controlCollection )
					m_Controls.Add( component );

		    m_SecurityService = securityService;
		    m_ScreenManager = screenManager;
		}

		/// <summary>
		/// The control list
		/// </summary>
		public IList<System.ComponentModel.IComponent> Controls
		{
			get 
			{
                return m_Controls;
			}
		}
		
		#region Member Methods

		/// <summary>
		/// Gets the next control based on the supplied key and current control
		/// </summary>
		/// <param name="currentControl">Control to move around</param>
		/// <param name="key">Key that decides the direction to move in</param>
		/// <returns>The control the application framework should give focus to</returns>
		public override IComponent GetNextControl(IComponent currentControl, Keys key)
		{
			m_CurrentComponent = currentControl;

			ControlArea currentControlArea = GetAreaFromKey(key);

			// The area is passed by ref because a failed search widens it to a diagonal, and the
			// comparer below must measure distances for the area that actually produced the
			// candidates.
			ArrayList controlsInCurrentControlArea = (ArrayList)GetControlsInArea(m_Controls, ref currentControlArea);

			TerminalNavigationStrategyComparer comparer;
			comparer = new TerminalNavigationStrategyComparer(m_CurrentComponent, currentControlArea);
			// Sorting ranks candidates by distance to the current control, nearest first; equal
			// distances give no defined order between those candidates.
			controlsInCurrentControlArea.Sort(comparer);

			// Returns null when no direction key was pressed or no selectable control was found,
			// leaving the caller to keep focus where it is.
			if (controlsInCurrentControlArea.Count > 0)
				return (IComponent)controlsInCurrentControlArea[0];

			return null;
		}

		/// <summary>
		/// Determine if the supplied control is selectable
		/// </summary>
		/// <param name="component">Control to check for "selectableness"</param>
		/// <returns>The indication if the component is selectable</returns>
		public bool IsSelectable(System.ComponentModel.IComponent component)
		{
			// A control must be visible and enabled before the security and screen-manager check
			// is asked at all.
			if (PropertyHelper.Visible(component) && PropertyHelper.Enabled(component))
                return PropertyHelper.Maneuverable(component, m_SecurityService, m_ScreenManager);

			return false;
		}

		/// <summary>
        /// Gets the selectable controls found in the specified area of the display
		/// </summary>
        /// <param name="controls">The ControlCollection to search for the specified control</param>
        /// <param name="controlArea">The area to find the controls in</param>
		protected ICollection GetControlsInArea(ICollection controls, ref ControlArea controlArea)
		{
			ArrayList controlsInTargetArea = new ArrayList();
			if (controlArea == ControlArea.NoArea)
				return controlsInTargetArea;

			Rectangle currentControlAreaRect = GetCurrentControlAreaRect(controlArea);
			foreach ( IComponent control in controls)
			{
				Rectangle controlRect = PropertyHelper.Rectangle(control);
				// The current control is excluded even when it overlaps the search area, so a key
				// press never selects it again.
				if (controlRect.IntersectsWith(currentControlAreaRect))
					if (control != m_CurrentComponent)
						if (IsSelectable(control))
							controlsInTargetArea.Add(control);
			}

			// When the direct area holds nothing, the search widens once to a diagonal: Left to
			// TopLeft, Right to BottomRight, Top to TopRight, Bottom to BottomLeft. A diagonal
			// maps to NoArea, which returns an empty list, so the recursion stops after one extra
			// step.
			if (controlsInTargetArea.Count == 0)
			{
				ControlArea nextControlArea = GetNextControlArea(controlArea);
				controlsInTargetArea = (ArrayList)GetControlsInArea(controls, ref nextControlArea);
				// The caller's area is only replaced when a diagonal was actually tried, so a
				// search that ends in NoArea keeps the original direction.
				if (nextControlArea != ControlArea.NoArea)
					controlArea = nextControlArea;
			}

		    return controlsInTargetArea;
		}

		/// <summary>
		/// Derermines the area relative to the display that should be searched for a
		/// control based upon the supplied key.
		/// </summary>
		/// <param name="key">Supplied key that may affect the search area</param>
		/// <returns>The <see cref="ControlArea"/> to search based on the supplied key.</returns>
		protected ControlArea GetAreaFromKey(Keys key)
		{
			switch (key)
			{
				case Keys.Left:
					return ControlArea.Left;
				case Keys.Right:
					return ControlArea.Right;
				case Keys.Up:
					return ControlArea.Top;
				case Keys.Down:
					return ControlArea.Bottom;
				default:
					return ControlArea.NoArea;
			}
		}

		/// <summary>
		/// Gets the next <see cref="ControlArea"/> in which to search for controls.
		/// </summary>
		/// <param name="controlArea">Original control area</param>
		/// <returns>Control area to look for controls in</returns>
		protected ControlArea GetNextControlArea(ControlArea controlArea)
		{
			switch (controlArea)
			{
				case ControlArea.Left:
					return ControlArea.TopLeft;

				case ControlArea.Right:
					return ControlArea.BottomRight;

				case ControlArea.Top:
					return ControlArea.TopRight;

				case ControlArea.Bottom:
					return ControlArea.BottomLeft;

				default:
					return ControlArea.NoArea;
			}
		}

		/// <summary>
		/// Gets the search rectangle based upon the supplied control area and the current
		/// control's size and position.
		/// </summary>
		/// <param name="controlArea">Control area to be searched</param>
		/// <returns>The search rectangle</returns>
		protected Rectangle GetCurrentControlAreaRect(ControlArea controlArea)
		{
			int top, left, right, bottom, width, height;
			top = left = right = bottom = width = height = 0;

			// If the current component is neither a BaseObject nor a Control, every edge stays 0
			// and the search rectangles start at the screen origin.
			if (m_CurrentComponent is BaseObject)
			{
				BaseObject baseObject = (BaseObject) m_CurrentComponent;
				left = baseObject.Left;
				top = baseObject.Top;
				right = baseObject.Right;
				bottom = baseObject.Bottom;
				height = baseObject.Height;
				width = baseObject.Width;
			}
			else
			{
				Control control = m_CurrentComponent as Control;
				if (control != null)
				{
					left = control.Left;
					top = control.Top;
					right = control.Right;
					bottom = control.Bottom;
					width = control.Width;
					height = control.Height;
				}
			}

			// The direct areas are bands as wide or tall as the current control. A control at Left
			// 50, Top 100, 80 by 20 searching Left gets the rectangle (0, 100, 50, 20).
			if (controlArea == ControlArea.Left)
				return new Rectangle(0, top, left, height);

			if (controlArea == ControlArea.Right)
				return new Rectangle(right, top, SEARCH_AREA_WIDTH, height);

			if (controlArea == ControlArea.Top)
				return new Rectangle(left, 0, width, top);

			if (controlArea == ControlArea.Bottom)
				return new Rectangle(left, bottom, width, SEARCH_AREA_HEIGHT);

			if (controlArea == ControlArea.TopLeft)
				return new Rectangle(0, 0, left, top);

			if (controlArea == ControlArea.TopRight)
				return new Rectangle(right, 0, SEARCH_AREA_WIDTH, top);

			// This width runs to the current control's right edge, so BottomLeft also covers the
			// area directly below the control.
			if (controlArea == ControlArea.BottomLeft)
				return new Rectangle(0, bottom, right, SEARCH_AREA_HEIGHT);

			if (controlArea == ControlArea.BottomRight)
				return new Rectangle(right, bottom, SEARCH_AREA_WIDTH, SEARCH_AREA_HEIGHT);

			return Rectangle.Empty;
		}

		#endregion

		#region Enums

		/// <summary>
		/// Identifies a particular area of the screen that maybe searched for a control.
		/// </summary>
		public enum ControlArea
		{
			/// <summary>
			/// Left control search area.
			/// </summary>
			Left,

			/// <summary>
			/// Right control search area.
			/// </summary>
			Right,

			/// <summary>
			/// Top control search area.
			/// </summary>
			Top,

			/// <summary>
			/// Bottom control search area.
			/// </summary>
			Bottom,

			/// <summary>
			/// Top left control search area.
			/// </summary>
			TopLeft,

			/// <summary>
			/// Top right control search area.
			/// </summary>
			TopRight,

			/// <summary>
			/// Bottom left control search area.
			/// </summary>
			BottomLeft,

			/// <summary>
			/// Bottom right control search area.
			/// </summary>
			BottomRight,

			/// <summary>
			/// No Area,
			/// </summary>
			NoArea
		}

		#endregion
	}

	#endregion

	#region Class TerminalNavigationStrategyComparer

	/// <summary>
	/// An implementation of a <see cref="IComparer"/>.
	/// </summary>
	internal class TerminalNavigationStrategyComparer : IComparer
	{
		readonly IComponent m_CurrentComponent;
		readonly TerminalNavigationStrategy.ControlArea m_ControlArea;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="currentControl">Control currently in focus</param>
		/// <param name="controlArea">Type of control area</param>
		public TerminalNavigationStrategyComparer(IComponent currentControl, TerminalNavigationStrategy.ControlArea controlArea)
		{
			m_CurrentComponent = currentControl;
			m_ControlArea = controlArea;
		}
		
		#region IComparer Members

		int IComparer.Compare(object x, object y)
		{
			return Compare((IComponent) x, (IComponent) y, m_ControlArea);
		}

		/// <summary>
		/// Relatively measures the distance of the given controls from the currently selected
		/// control.
		/// </summary>
		/// <param name="x">Control to measure distance from the selected control.</param>
		/// <param name="y">Control to measure distance from the selected control.</param>
		/// <param name="area">Type of control area to use for the comparison.</param>
		public int Compare(IComponent x, IComponent y, TerminalNavigationStrategy.ControlArea area)
		{
			int xDistance = MeasureDistance(x, area);
			int yDistance = MeasureDistance(y, area);

			if (xDistance > yDistance)
				return 1;
            
            if (xDistance < yDistance)
				return -1;

			return 0;
		}

		/// <summary>
		/// Direct directions compare only the same edge on one axis: for Left, current Left 100 and
		/// candidate Left 30 give 70. Position on the other axis is ignored.
		/// </summary>
		private int MeasureDistance(IComponent y, TerminalNavigationStrategy.ControlArea area)
		{
			if (area == TerminalNavigationStrategy.ControlArea.Left)
				return Math.Abs(PropertyHelper.Left(m_CurrentComponent) - PropertyHelper.Left(y));

			if (area == TerminalNavigationStrategy.ControlArea.Right)
				return Math.Abs(PropertyHelper.Right(m_CurrentComponent) - PropertyHelper.Right(y));

			if (area == TerminalNavigationStrategy.ControlArea.Top)
				return Math.Abs(PropertyHelper.Top(m_CurrentComponent) - PropertyHelper.Top(y));
			
			if (area == TerminalNavigationStrategy.ControlArea.Bottom)
				return Math.Abs(PropertyHelper.Bottom(m_CurrentComponent) - PropertyHelper.Bottom(y));

            // Diagonals measure from the current control's facing corner to the candidate's near
            // corner. Example: current Top 100, Left 100 and candidate Bottom 70, Right 60 for
            // TopLeft give yDiff 30, xDiff 40, distance 50.
            int xDiff , yDiff;
			
			if (area == TerminalNavigationStrategy.ControlArea.TopLeft)
            {
                yDiff = PropertyHelper.Top(m_CurrentComponent) - PropertyHelper.Bottom(y);
                xDiff = PropertyHelper.Left(m_CurrentComponent) - PropertyHelper.Right(y);
            }
			else if (area == TerminalNavigationStrategy.ControlArea.TopRight)
			{
                yDiff = PropertyHelper.Top(m_CurrentComponent) - PropertyHelper.Bottom(y);
                xDiff = PropertyHelper.Right(m_CurrentComponent) - PropertyHelper.Left(y);
			}
			else if (area == TerminalNavigationStrategy.ControlArea.BottomLeft)
			{
                yDiff = PropertyHelper.Bottom(m_CurrentComponent) - PropertyHelper.Top(y);
                xDiff = PropertyHelper.Left(m_CurrentComponent) - PropertyHelper.Right(y);
			}
			else if (area == TerminalNavigationStrategy.ControlArea.BottomRight)
			{
                yDiff = PropertyHelper.Bottom(m_CurrentComponent) - PropertyHelper.Top(y);
                xDiff = PropertyHelper.Right(m_CurrentComponent) - PropertyHelper.Left(y);
			}
			else
			{
				// NoArea and any other value give distance 0, so every candidate ties.
				return 0;
			}

            yDiff = Math.Abs(yDiff);
            xDiff = Math.Abs(xDiff);

			// The square root is truncated to an int, so candidates closer than one pixel apart in
			// distance compare as equal.
			return (int)Math.Sqrt((yDiff*yDiff)+ (xDiff * xDiff));		
		}
		#endregion
	}

	#endregion
}
