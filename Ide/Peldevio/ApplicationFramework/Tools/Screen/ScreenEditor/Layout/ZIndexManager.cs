/*
 * Rearranges the WPF Panel z-indexes of a set of elements so the chosen ones move to the front, to
 * the back, or one step forward or backward. Front and back rebuild one unbroken sequence with the
 * selected elements at its end. The single steps first renumber every element, shift each selected
 * one by a slot, then push unselected elements that collide the other way.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Layout
{
	public class ZIndexManager
	{
		public void BringToFront(IEnumerable<FrameworkElement> selectedElements, IEnumerable<FrameworkElement> elements)
		{
			if(selectedElements.Count() == 0) return;
			IOrderedEnumerable<FrameworkElement> selectedOrdered = selectedElements.OrderByDescending(a => Panel.GetZIndex(a));
			IOrderedEnumerable<FrameworkElement> nonSelectedOrdered = elements.Except(selectedElements).OrderByDescending(a => Panel.GetZIndex(a));

			// The count runs down from the element count. With five elements and two selected, the
			// selection gets 5 and 4 and the rest get 3, 2 and 1, and each group keeps its earlier
			// relative order.
			int zIndex = elements.Count();
			foreach(FrameworkElement elem in selectedOrdered)
			{
				int newZIndex = zIndex;
				zIndex--;
				Panel.SetZIndex(elem, newZIndex);
			}

			foreach(FrameworkElement elem in nonSelectedOrdered)
			{
				int newZIndex = zIndex;
				zIndex--;
				Panel.SetZIndex(elem, newZIndex);
			}
		}

		public void SendToBack(IList<FrameworkElement> selectedElements, IList<FrameworkElement> elements)
		{
			if(selectedElements.Count() == 0) return;
			IOrderedEnumerable<FrameworkElement> selectedOrdered = selectedElements.OrderBy(a => Panel.GetZIndex(a));
			IOrderedEnumerable<FrameworkElement> nonSelectedOrdered = elements.Except(selectedElements).OrderBy(a => Panel.GetZIndex(a));

			// Selected elements take 1 upward and the rest follow, so the lowest selected element
			// ends at 1.
			int zIndex = 1;
			foreach(FrameworkElement elem in selectedOrdered)
			{
				int newZIndex = zIndex;
				zIndex++;
				Panel.SetZIndex(elem, newZIndex);
			}

			foreach(FrameworkElement elem in nonSelectedOrdered)
			{
				int newZIndex = zIndex;
				zIndex++;
				Panel.SetZIndex(elem, newZIndex);
			}
		}

		public void BringForward(IList<FrameworkElement> selectedElements, IList<FrameworkElement> elements)
		{
			// Renumbering to 1..n first means one index step passes exactly one neighbour, and the
			// element count marks the top slot.
			ReOrder(elements);

			// Get the current z-index of each element, and
			// the next z-index each element should be.
			IOrderedEnumerable<FrameworkElement> selectedOrdered = selectedElements.OrderByDescending(a => Panel.GetZIndex(a));
			List<int> oldZ_newZ = CreateZIndexCache(selectedOrdered, elements.Count);
			IOrderedEnumerable<FrameworkElement> nonSelectedOrdered = elements.Except(selectedElements).OrderByDescending(a => Panel.GetZIndex(a));

			OrderElements(nonSelectedOrdered, oldZ_newZ, (a) => a - 1);
		}

		public void SendBackward(IList<FrameworkElement> selectedElements, IList<FrameworkElement> elements)
		{
			ReOrder(elements);

			// Get the current z-index of each element, and
			// the next z-index each element should be.
			IOrderedEnumerable<FrameworkElement> selectedOrdered = selectedElements.OrderBy(a => Panel.GetZIndex(a));
			List<int> oldZ_newZ = CreateZIndexCacheBackward(selectedOrdered, 1);
			IOrderedEnumerable<FrameworkElement> nonSelectedOrdered = elements.Except(selectedElements).OrderBy(a => Panel.GetZIndex(a));

			OrderElements(nonSelectedOrdered, oldZ_newZ, (a) => a + 1);
		}

		/// <summary>
		/// Walks the selection from the top. An element already in the next top slot (n, then n-1
		/// and so on) stays, and any other moves up one. Returns the indexes the selection now
		/// holds. For example, with four elements, a selected element at 2 moves to 3, giving [3].
		/// </summary>
		private List<int> CreateZIndexCache(IEnumerable<FrameworkElement> selected, int zIdx)
		{
			List<int> oldZ_newZ = new List<int>();
			int zIndex = zIdx;
			foreach(FrameworkElement elem in selected)
			{
				int oldZ = Panel.GetZIndex(elem);
				if(oldZ == zIndex)
				{
					oldZ_newZ.Add(oldZ);
					zIndex--;continue;
				}

				int newZ = oldZ + 1;
				Panel.SetZIndex(elem, newZ);
				oldZ_newZ.Add(newZ);

				zIndex--;
			}

			return oldZ_newZ;
		}

		/// <summary>
		/// Slots fill from 1 upward, and elements that move go down one.
		/// </summary>
		private List<int> CreateZIndexCacheBackward(IEnumerable<FrameworkElement> selected, int zIdx)
		{
			List<int> oldZ_newZ = new List<int>();
			int zIndex = zIdx;
			foreach(FrameworkElement elem in selected)
			{
				int oldZ = Panel.GetZIndex(elem);
				if(oldZ == zIndex)
				{
					oldZ_newZ.Add(oldZ);
					zIndex++;continue;
				}

				int newZ = oldZ - 1;
				Panel.SetZIndex(elem, newZ);
				oldZ_newZ.Add(newZ);

				zIndex++;
			}

			return oldZ_newZ;
		}

		/// <summary>
		/// Steps each unselected element away from the indexes the selection holds. In the example
		/// above, the element at 3 moves to 2 while the elements at 4 and 1 stay.
		/// </summary>
		private void OrderElements(IEnumerable<FrameworkElement> nonSelected, List<int> oldZ_newZ, System.Func<int, int> updateIdxFunc)
		{
			foreach(FrameworkElement elem in nonSelected)
			{
				int zIdx = Panel.GetZIndex(elem);
				while(oldZ_newZ.Contains(zIdx))
				{
					zIdx = updateIdxFunc(zIdx);
				}

				Panel.SetZIndex(elem, zIdx);
			}
		}

		/// <summary>
		/// Assigns 1, 2, 3 and so on in the current z order, removing gaps and ties.
		/// </summary>
		private void ReOrder(IList<FrameworkElement> elements)
		{
			int zIndex = 1;
			foreach(FrameworkElement elem in elements.OrderBy(a => Panel.GetZIndex(a)))
			{
				Panel.SetZIndex(elem, zIndex);
				zIndex++;
			}
		}
	}
}
