/*
 * Stores one button-state callback per designer view identifier, together with its priority.
 * ReplaceSetButtonStatesAction keeps a new callback unless the one already stored under that
 * identifier has a higher priority. SetButtonStates runs the stored callback for a view. It does
 * nothing when the view has no identifier or nothing is registered for it.
 */
using System;
using System.Collections.Generic;

using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Design
{
	public sealed class DesignerViewControlService : IDesignerViewControlService
	{
        public DesignerViewControlService()
		{
            actionDictionary = new Dictionary<string, ActionInfo>();
		}

        public void SetButtonStates(IDesignerViewControl designerViewControl)
        {
            if (string.IsNullOrEmpty(designerViewControl.Identifier))
            {
                return;
            }

            if (!actionDictionary.TryGetValue(designerViewControl.Identifier, out var actionInfo))
            {
                return;
            }

            actionInfo.SetButtonStatesAction.Invoke(designerViewControl);
        }

        public void ReplaceSetButtonStatesAction(string identifier, Action<IDesignerViewControl> setButtonStatesAction, ButtonStateActionPriority priority)
        {
            // A stored entry survives only when its priority is strictly higher by the enum's
            // underlying value. For example, with stored 2, a new 1 returns here, while a new 2 or
            // 3 overwrites. A null identifier makes the dictionary throw ArgumentNullException.
            if (actionDictionary.ContainsKey(identifier) && priority < actionDictionary[identifier].Priority)
            {
                return;
            }

            actionDictionary[identifier] = new ActionInfo(setButtonStatesAction, priority);
        }

        #region Private Field
        /// <summary>
        /// Uses the default string comparer, so identifiers match ordinally and case-sensitively.
        /// </summary>
        private readonly Dictionary<string, ActionInfo> actionDictionary;
        #endregion

        #region Inner Class
        /// <summary>
        /// Immutable pairing of callback and priority, so replacing an entry always creates a new
        /// instance.
        /// </summary>
        private class ActionInfo
        {
            public ActionInfo(Action<IDesignerViewControl> action, ButtonStateActionPriority priority)
            {
                setButtonStatesAction = action;
                this.priority = priority;
            }

            public Action<IDesignerViewControl> SetButtonStatesAction => setButtonStatesAction;

            public ButtonStateActionPriority Priority => priority;

            #region Private Field
            private readonly Action<IDesignerViewControl> setButtonStatesAction;
            private readonly ButtonStateActionPriority priority;
            #endregion
        }
        #endregion
    }
}
