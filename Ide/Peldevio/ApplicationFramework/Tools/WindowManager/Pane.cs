/*
 * Wraps a named WPF element for the window manager, either given directly or built lazily by a
 * callback the first time Control is read. The explicit IPane members forward to the protected
 * virtual properties, so subclasses can override what the window manager sees. Disposal tears down
 * the element and handles a hosted Windows Forms child first.
 */
using System;
using System.Windows;
using System.Windows.Forms.Integration;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using CreateControlCallback = Peldevio.ApplicationFramework.Interfaces.WindowManagement.CreateControlCallback;

namespace Peldevio.ApplicationFramework.Tools.WindowManager
{
	public class Pane : IPane, IDisposable
	{
		private readonly string m_Name;
		private FrameworkElement m_Control;
		private readonly CreateControlCallback m_CreateControlCallback;

		public Pane(string name, FrameworkElement control)
		{
			m_Name = name;
			m_Control = control;
		}

		public Pane(string name, CreateControlCallback callback)
		{
			m_Name = name;
			m_Control = null;
			m_CreateControlCallback = callback;
		}

		protected virtual string Name => m_Name;

		protected virtual FrameworkElement Control
		{
			get
			{
				// The callback runs only on the first read; its result is cached and returned on
				// later reads.
				if (m_Control == null)
				{
					m_Control = m_CreateControlCallback();
				}
				return m_Control;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				WindowsFormsHost windowsFormsHost = m_Control as WindowsFormsHost;
				if (windowsFormsHost != null)
				{
					// The hosted Windows Forms child is disposed before its host, and is skipped
					// if already disposed.
					if (windowsFormsHost.Child != null && !windowsFormsHost.Child.IsDisposed)
					{
						windowsFormsHost.Child.Dispose();
					}
					windowsFormsHost.Dispose();
				}
				else
				{
					m_Control.DisposeDisposable();
				}
			}
			GC.SuppressFinalize(this);
		}

		#region IPane Members

		string IPane.Name => Name;

		FrameworkElement IPane.Control => Control;

		#endregion IPane Members

		#region IDisposable Members

		void IDisposable.Dispose()
		{
			Dispose(true);
		}

		#endregion IDisposable Members
	}
}
