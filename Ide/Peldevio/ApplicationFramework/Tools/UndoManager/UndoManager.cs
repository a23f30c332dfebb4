/*
 * Forwards each undo and redo call to whichever IUndoService is currently active, and returns
 * neutral defaults when none is set. The active service's UndoRegistered, AfterUndo and AfterRedo
 * events are re-raised as this object's own events, with this object as sender. Subscriptions move
 * to the new service whenever the active service changes, so listeners attached once keep
 * receiving events from each service in turn. Through CreateUndoService it also builds new
 * services, choosing the screen variant from the host's root designer.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;
using System.ComponentModel.Design;
namespace Peldevio.ApplicationFramework.Tools.UndoManager
{
	public class UndoManager : IUndoManager, IUndoService
	{
		public IUndoService ActiveUndoService
		{
			get => m_ActiveUndoService;
			// Unhooks the old service before hooking the new one, so events from a service that is
			// no longer active stop reaching listeners. The equality check stops the same handlers
			// from being attached twice when the current service is assigned again.
			set
			{
				if (m_ActiveUndoService == value) return;
				if(m_ActiveUndoService != null)
				{
					m_ActiveUndoService.UndoRegistered -= OnActiveUndoRegistered;
					m_ActiveUndoService.AfterUndo -= OnActiveAfterUndo;
					m_ActiveUndoService.AfterRedo -= OnActiveAfterRedo;
				}
				m_ActiveUndoService = value;
				if(m_ActiveUndoService != null)
				{
					m_ActiveUndoService.UndoRegistered += OnActiveUndoRegistered;
					m_ActiveUndoService.AfterUndo += OnActiveAfterUndo;
					m_ActiveUndoService.AfterRedo += OnActiveAfterRedo;
				}
			}
		}

		/// <summary>
		/// Both the IUndoManager and the IUndoService UndoRegistered events add to and remove from
		/// this one delegate, so a handler fires however it was subscribed.
		/// </summary>
		protected System.EventHandler m_UndoRegistered;
		private void OnActiveUndoRegistered(object sender, System.EventArgs e) => FireUndoRegistered();

		private void FireUndoRegistered()
		{
			// Replaces the inner service's sender with this manager and always passes
			// EventArgs.Empty, whatever arguments the inner service raised.
			if (m_UndoRegistered != null) m_UndoRegistered(this, System.EventArgs.Empty);
		}

		private event System.EventHandler<UndoEventArgs> m_AfterUndo;
		/// <summary>
		/// The inner service's UndoEventArgs are passed on unchanged; only the sender becomes this
		/// manager.
		/// </summary>
		private void OnActiveAfterUndo(object sender, UndoEventArgs e) => FireAfterUndo(e);
		private void OnActiveAfterRedo(object sender, UndoEventArgs e) => FireAfterRedo(e);
		private event System.EventHandler<UndoEventArgs> m_AfterRedo;

		private IUndoService m_ActiveUndoService;
		event System.EventHandler IUndoManager.UndoRegistered { add { m_UndoRegistered += value; } remove { m_UndoRegistered -= value; } }
		event System.EventHandler<UndoEventArgs> IUndoManager.AfterUndo { add { m_AfterUndo += value; } remove { m_AfterUndo -= value; } }
		event System.EventHandler<UndoEventArgs> IUndoManager.AfterRedo { add { m_AfterRedo += value; } remove { m_AfterRedo -= value; } }

		private void FireAfterUndo(UndoEventArgs e)
		{
			if (m_AfterUndo != null) m_AfterUndo(this, e);
		}
		private void FireAfterRedo(UndoEventArgs e)
		{
			if (m_AfterRedo != null) m_AfterRedo(this, e);
		}
		/// <summary>
		/// Returns a ScreenUndoService only when the host is non-null and the designer of its root
		/// component is an IScreenRootDesigner; every other case, including a null host, gets a
		/// plain UndoService.
		/// </summary>
		IUndoService IUndoManager.CreateUndoService(IDesignerHost designerHost)
		{
			if (designerHost != null)
			{
				if (designerHost.GetDesigner(designerHost.RootComponent) is IScreenRootDesigner)
				{
					return new ScreenUndoService(designerHost as Core.Component.Api.Design.IPeldevioDesignerHost);
				}
			}
			return new UndoService();
		}
		/// <summary>
		/// The setter goes through the ActiveUndoService property rather than the field, so the
		/// event rewiring runs for assignments made through this interface too.
		/// </summary>
		IUndoService IUndoManager.ActiveUndoService { get => m_ActiveUndoService; set => ActiveUndoService = value; }
		/// <summary>
		/// With no active service, each IUndoService member falls back to a default: void members
		/// do nothing, availability and IsEnabled return false, descriptions are empty, and
		/// OpenParentUndo returns null.
		/// </summary>
		void IUndoService.RegisterUndoUnit(IUndoUnit undoUnit)
		{
			if (ActiveUndoService == null) return;
			ActiveUndoService.RegisterUndoUnit(undoUnit);
		}
		bool IUndoService.IsEnabled
		{
			get
			{
				if (ActiveUndoService == null) return false;
				return ActiveUndoService.IsEnabled;
			}
			set
			{
				if (ActiveUndoService == null) return;
				ActiveUndoService.IsEnabled = value;
			}
		}
		IParentUndoUnit IUndoService.OpenParentUndo(string description)
		{
			if (ActiveUndoService == null) return null;
			return ActiveUndoService.OpenParentUndo(description);
		}
		void IUndoService.CloseParentUndo(IParentUndoUnit parentUndoUnit)
		{
			if (ActiveUndoService == null) return;
			ActiveUndoService.CloseParentUndo(parentUndoUnit);
		}
		bool IUndoService.IsUndoAvailable()
		{
			if (ActiveUndoService == null) return false;
			return ActiveUndoService.IsUndoAvailable();
		}
		void IUndoService.Undo()
		{
			if (ActiveUndoService == null) return;
			ActiveUndoService.Undo();
		}
		void IUndoService.Undo(int count)
		{
			if (ActiveUndoService == null) return;
			ActiveUndoService.Undo(count);
		}
		string IUndoService.UndoDescription
		{
			get
			{
				if (ActiveUndoService == null) return string.Empty;
				return ActiveUndoService.UndoDescription;
			}
		}
		bool IUndoService.IsRedoAvailable()
		{
			if (ActiveUndoService == null) return false;
			return ActiveUndoService.IsRedoAvailable();
		}
		void IUndoService.Redo()
		{
			if (ActiveUndoService == null) return;
			ActiveUndoService.Redo();
		}
		string IUndoService.RedoDescription
		{
			get
			{
				if (ActiveUndoService == null) return string.Empty;
				return ActiveUndoService.RedoDescription;
			}
		}
		List<string> IUndoService.UndoDescriptions()
		{
			// Returns a new empty list on each call, so callers can change the result without
			// affecting later calls.
			if (ActiveUndoService == null) return new List<string>();
			return ActiveUndoService.UndoDescriptions();
		}
		void IUndoService.ClearAllUndoUnits()
		{
			if (ActiveUndoService == null) return;
			ActiveUndoService.ClearAllUndoUnits();
		}
		/// <summary>
		/// These share their backing delegates with the IUndoManager events, so both interfaces
		/// expose the same subscriber lists.
		/// </summary>
		event System.EventHandler IUndoService.UndoRegistered { add { m_UndoRegistered += value; } remove { m_UndoRegistered -= value; } }
		event System.EventHandler<UndoEventArgs> IUndoService.AfterUndo {add {m_AfterUndo += value;} remove {m_AfterUndo -= value;}}
		event System.EventHandler<UndoEventArgs> IUndoService.AfterRedo { add { m_AfterRedo += value; } remove { m_AfterRedo-= value; } }
	}
}
