/*
 * Tracks a fixed ring of containers showing a longer item list, and after each one-step move works
 * out which container to refill and with which item. Callers call MoveRight or MoveLeft, then read
 * ContainerIndexToShift and ItemToShiftIn. When the list holds no more items than containers, both
 * become -1 and default.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Controls.NavigationControls.Carousel
{
  public class CarouselMoveLogic<T>
  {
    private readonly List<T> m_list;
    private readonly int m_fixedIndexOfContainerToShift;
    private int m_indexToShift;
    private int m_lastElementIndex;
    private bool m_wasLastFixedIndex;
    private int m_numberOfContainers;
    private int m_containerIndexToShift;
    private T m_itemToShiftIn;

    public CarouselMoveLogic(int numberOfContainers, int fixedIndexOfContainerToShift)
      : this(new List<T>(), numberOfContainers, fixedIndexOfContainerToShift)
    {
    }

    /// <summary>
    /// Keeps the caller's list itself, so AddItem, ClearItems and outside changes all act on the
    /// same List.
    /// </summary>
    public CarouselMoveLogic(List<T> items, int numberOfContainers, int fixedIndexOfContainerToShift)
    {
      m_list = items;
      m_fixedIndexOfContainerToShift = fixedIndexOfContainerToShift;
      NumberOfContainers = numberOfContainers;
      Reset();
    }

    private void Reset()
    {
      m_indexToShift = 0;
      m_lastElementIndex = Math.Min(m_list.Count, NumberOfContainers) - 1;
      ContainerIndexToShift = 0;
      m_wasLastFixedIndex = true;
    }

    public void AddItem(T item)
    {
      m_list.Add(item);
    }

    public void ClearItems()
    {
      m_list.Clear();
      Reset();
    }

    public int NumberOfContainers
    {
      get { return m_numberOfContainers; }
      set { m_numberOfContainers = value; }
    }

    public int ContainerIndexToShift
    {
      get { return m_containerIndexToShift; }
      set { m_containerIndexToShift = value; }
    }

    public T ItemToShiftIn
    {
      get { return m_itemToShiftIn; }
      set { m_itemToShiftIn = value; }
    }

    private bool CheckAndHandleNotEnoughItems()
    {
      if (m_list.Count > NumberOfContainers)
        return true;

      // Signals that there is nothing to shift, instead of indexing into the list.
      ContainerIndexToShift = -1;
      ItemToShiftIn = default(T);
      return false;
    }

    public void MoveRight()
    {
      if (!CheckAndHandleNotEnoughItems())
        return;

      // After a MoveLeft, this cancels the -1 below, leaving only the fixed offset.
      if (!m_wasLastFixedIndex)
        m_containerIndexToShift++;
      ContainerIndexToShift -= 1;
      ContainerIndexToShift += m_fixedIndexOfContainerToShift;

      // NumberOfContainers must be nonzero here. The C# remainder keeps the sign, so a negative
      // result wraps to the last container: with 5 containers and offset 0, starting from 0 gives
      // -1, then 4.
      ContainerIndexToShift %= NumberOfContainers;
      if (ContainerIndexToShift < 0)
      {
        ContainerIndexToShift = NumberOfContainers - 1;
      }
      m_indexToShift = m_indexToShift - 1;


      if (m_indexToShift == -1)
      {
        // am wrappen davon
        m_indexToShift = m_list.Count - 1;
      }
      // From a reset with 8 items and 5 containers, the index wraps from 0 to 7, and the last
      // element is (7+4)%8 = 3.
      m_lastElementIndex = (m_indexToShift + NumberOfContainers - 1) % m_list.Count;

      ItemToShiftIn = m_list[m_indexToShift];

      m_wasLastFixedIndex = true;
    }

    public void MoveLeft()
    {
      if (!CheckAndHandleNotEnoughItems())
        return;

      // Same cancellation as in MoveRight, here undoing the +1 below.
      if (!m_wasLastFixedIndex)
        m_containerIndexToShift--;
      ContainerIndexToShift += 1;
      ContainerIndexToShift += m_fixedIndexOfContainerToShift;

      ContainerIndexToShift %= NumberOfContainers;
      m_indexToShift = m_indexToShift + 1;
      if (m_indexToShift >= m_list.Count)
      {
        m_indexToShift = 0;
      }
      m_lastElementIndex = (m_indexToShift + NumberOfContainers - 1) % m_list.Count;

      // Moving left brings in the item after the visible window: with 8 items and 5 containers,
      // starting from 0 gives index 1 and item (1+4)%8 = 5.
      ItemToShiftIn = m_list[m_lastElementIndex];

      m_wasLastFixedIndex = false ;
    }
  }
}
