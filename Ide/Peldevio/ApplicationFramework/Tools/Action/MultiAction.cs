/*
 * Groups child actions into a single action. The child list is created on first access, and edits
 * to its items are forwarded as a property change of the whole action. Cloning deep-copies each
 * cloneable child, and Flatten reduces a clone to a simpler action when the group holds one
 * meaningful child.
 */
namespace Peldevio.ApplicationFramework.Tools.Action
{
	using System;
	using System.ComponentModel;
	using System.Linq;

    using Peldevio.ApplicationFramework.Interfaces;
    using Core.Api.Actions.Interfaces;

	/// <summary>
	/// Collection of actions that will all execute together
	/// </summary>
	[Serializable]
	public class MultiAction : Action, IMultiAction
	{
		private ActionList m_Actions;

		#region Constructor
		public MultiAction()
		{
			this.Name = "Multi Action";
		}
		#endregion

		#region IMultiAction Implementation

		/// <summary>
		/// The actions that are executed
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual ActionList Actions
		{
			get
			{
				// Created lazily with the ListChanged subscription attached; a list assigned
				// through the setter is stored as given.
				if (m_Actions == null)
				{
					m_Actions = new ActionList();
					m_Actions.ListChanged += OnActionsListChanged;
				}

				return m_Actions;
			}
			set
			{
				m_Actions = value;
			}
		}

		private void OnActionsListChanged(object sender, ListChangedEventArgs e)
		{
			// Only edits to an existing item are forwarded, and additions, removals and resets are
			// ignored. A null property name signals that all properties may have changed.
			if (e.ListChangedType != ListChangedType.ItemChanged)
			{
				return;
			}

			FirePropertyChanged(null);
		}
		#endregion

		public override IActionMethodInfo ActionMethodInfo
		{
			get
			{
				if (m_ActionMethodInfo == null)
				{
					m_ActionMethodInfo = new ActionMethodInfo();
				}

				return m_ActionMethodInfo;
			}
			set
			{
				m_ActionMethodInfo = value;
			}
		}
		protected override object Clone()
		{
			return Clone<MultiAction>();
		}

		#region Private methods
		protected override T Clone<T>()
		{
			var clone = (IMultiAction)base.Clone<T>();

			foreach (var action in this.Actions)
			{
				// Children that do not implement ICloneable are left out of the clone instead of
				// being shared with it.
				if (action is ICloneable == false)
				{
					continue;
				}

				var actionClone = (IAction)((ICloneable)action).Clone();
				clone.Actions.Add(actionClone);
			}

			return (T)clone;
		}
		#endregion

		#region IMultiAction Members
		ActionList IMultiAction.Actions
		{
			get
			{
				return this.Actions;
			}
			set
			{
				this.Actions = value;
			}
		}
		/// <summary>
		/// Works on a clone, so the original stays untouched. Returns null when nothing remains or
		/// when the single child is a condition with no actions. Returns the single plain child
		/// when only one is left, and the only child of an always condition that has exactly one.
		/// Otherwise it returns the whole clone. For example, a group holding an always condition
		/// around one action A returns the clone of A.
		/// </summary>
		IAction IMultiAction.Flatten()
		{
			var flattenedAction = (IMultiAction)this.Clone();
			IAction parentAction = flattenedAction;
			IConditionAction condition;
			while (true)
            {
                var lastAction = flattenedAction.Actions.LastOrDefault();
                // Only the last action is checked, and at most one trailing action for which
                // IsNoneAction holds is removed.
                if (lastAction != null && IsNoneAction(lastAction))
                {
                    flattenedAction.Actions.Remove(lastAction);
                }

                if (flattenedAction.Actions.Count == 0)
				{
					parentAction = null;
					break;
				}

				if (flattenedAction.Actions.Count != 1)
				{
					break;
				}

				condition = flattenedAction.Actions[0] as IConditionAction;
				if (condition == null)
				{
					parentAction = flattenedAction.Actions[0];
					break;
				}

				if (((IMultiAction)condition).Actions.Count == 0)
				{
					parentAction = null;
					break;
				}

				// A condition with several children, or one that is not always, keeps the
				// enclosing group as the result.
				if (((IMultiAction)condition).Actions.Count != 1)
				{
					break;
				}

				if (condition.Always == false)
				{
					break;
				}

				parentAction = ((IMultiAction)condition).Actions[0];
				break;
			}

			return parentAction;
		}
		#endregion

	}
}
