/*
 * Keeps a LogScrollViewer pinned to its bottom as content grows, except when FirstExceptionIndex
 * marks an item, which is brought into view instead. OnLayoutUpdated acts only when ExtentHeight
 * changes. RequestBringIntoView sets a flag that stops the item from being brought into view again
 * once a scroll to it is under way.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using TransferGUI.Controls;

namespace TransferGUI.Behaviors
{
	public class AutoScrollBehavior : Behavior<LogScrollViewer>
	{
		private const double HeightDifferenceTolerance = 0.01;

		private LogScrollViewer m_ScrollViewer;

		private double m_Height;

		private bool m_IsScrollingToItem;

		protected override void OnAttached()
		{
			base.OnAttached();
			m_ScrollViewer = AssociatedObject;
			m_ScrollViewer.RequestBringIntoView += OnSourceUpdated;
			m_ScrollViewer.LayoutUpdated += OnLayoutUpdated;
			m_IsScrollingToItem = false;
		}

		private void OnSourceUpdated(object sender, RequestBringIntoViewEventArgs e)
		{
			m_IsScrollingToItem = true;
		}

		private void OnLayoutUpdated(object sender, EventArgs e)
		{
			// Layout passes where the extent changed by less than 0.01 are ignored, so the viewer
			// is not scrolled on every pass.
			if (Math.Abs(m_ScrollViewer.ExtentHeight - m_Height) < HeightDifferenceTolerance)
			{
				return;
			}
			int firstExceptionIndex = m_ScrollViewer.FirstExceptionIndex;
			if (firstExceptionIndex != -1)
			{
				if (m_IsScrollingToItem)
				{
					return;
				}
				ItemsControl itemsControl = m_ScrollViewer.Content as ItemsControl;
				if (itemsControl == null)
				{
					return;
				}
				// Without a generated container nothing is scrolled, and m_Height is left
				// unchanged, so the next layout pass tries again.
				if (!(itemsControl.ItemContainerGenerator.ContainerFromIndex(m_ScrollViewer.FirstExceptionIndex) is ContentPresenter contentPresenter))
				{
					return;
				}
				contentPresenter.BringIntoView();
				return;
			}
			m_IsScrollingToItem = false;
			m_Height = m_ScrollViewer.ExtentHeight;
			m_ScrollViewer.ScrollToBottom();
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();
			if (m_ScrollViewer != null)
			{
				m_ScrollViewer.LayoutUpdated -= OnLayoutUpdated;
				m_ScrollViewer.RequestBringIntoView -= OnSourceUpdated;
			}
		}
	}
}
