/*
 * Base for action editor view models: it keeps the action being edited and its name, and reads and
 * writes that action's parameter values, finding each parameter by name in the action's method
 * info. Assigning a different action calls InitActionParameterValues, the hook that subclasses
 * override to seed defaults and load their own properties from the parameters. Writes go through a
 * check that skips a null written over a null and a same-typed value equal to the stored one, so a
 * parameter only changes when the new value differs. The explicit IActionEditor ActionName, Action
 * and Control members forward to the protected and virtual ones here.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Core.Api.Actions.Interfaces;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.ViewModels;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels
{
    public abstract class ActionEditorViewModelBase : LocalViewModel, IActionEditor, IDisposable
    {
        private Core.Api.Actions.Interfaces.IAction _action;
        private string _actionName;
        protected string ActionName
        {
            get
            {
                return _actionName;
            }

            set
            {
                _actionName = value;
            }
        }

        protected virtual Core.Api.Actions.Interfaces.IAction Action
        {
            get
            {
                return _action;
            }
            set
            {
                // Setting the same instance again returns early so the init hook does not rerun;
                // any other value, null included, reaches the hook, and with a null action every
                // helper below finds no parameter and does nothing.
                if (ReferenceEquals(_action, value))
                    return;

                _action = value;
                // Runs after the field is assigned, so overrides already see the new action
                // through Action.
                InitActionParameterValues();
            }
        }

        public virtual object Control
        {
            get
            {
                // By default the view model itself is handed out as the editor's control;
                // subclasses may override to return something else.
                return this;
            }
        }

        /// <summary>
        /// Empty by default; invoked from the Action setter each time a different action is
        /// assigned.
        /// </summary>
        protected virtual void InitActionParameterValues()
        {
        }

        /// <summary>
        /// Returns null when there is no action, no method info, or a null or empty parameter list;
        /// otherwise the first parameter whose name matches by case-sensitive string equality, so
        /// with duplicate names the earliest wins.
        /// </summary>
        protected IActionParameterInfo GetActionParameterInfo(string parameterName)
        {
            if (Action == null)
                return null;

            if (Action.ActionMethodInfo == null)
                return null;

            if (Action.ActionMethodInfo.ActionParameterInfo == null || Action.ActionMethodInfo.ActionParameterInfo.Count == 0)
                return null;

            return Action.ActionMethodInfo.ActionParameterInfo.FirstOrDefault(actionParameterInfo => actionParameterInfo.ParameterName == parameterName);

        }

        /// <summary>
        /// Null means either that the parameter was not found or that its value is null; callers
        /// cannot tell these apart.
        /// </summary>
        protected object GetActionParameterInfoValue(string parameterName)
        {
            IActionParameterInfo actionParameterInfo = GetActionParameterInfo(parameterName);
            if (actionParameterInfo == null || actionParameterInfo.Value == null)
                return null;

            return actionParameterInfo.Value;
        }

        protected void SetDefaultActionParameterIfNotSet(string parameterName, object defaultValue, Type parameterType = null)
        {
            IActionParameterInfo actionParameterInfo = GetActionParameterInfo(parameterName);
            /*
             * Set default value only if parameter value is not already set
             */
            if (actionParameterInfo == null || actionParameterInfo.Value != null)
                return;

            // A null type leaves the parameter's current ParameterType untouched.
            if (parameterType != null)
            {
                actionParameterInfo.ParameterType = parameterType;
            }

            actionParameterInfo.Value = defaultValue;
        }

        protected void SetActionParameter(string parameterName, object value)
        {
            IActionParameterInfo actionParameterInfo = GetActionParameterInfo(parameterName);
            if (actionParameterInfo == null)
                return;

            // Here the type used for the comparison is the runtime type of the value itself.
            if (!ActionParameterInfoCheckSetValue(value, value.GetType(), actionParameterInfo))
                return;

            actionParameterInfo.Value = value;
        }

        protected void SetActionParameter(string parameterName, object value, Type parameterType)
        {
            // Unlike the other overload there is no separate null check here; the check helper
            // returns false for a missing parameter.
            IActionParameterInfo actionParameterInfo = GetActionParameterInfo(parameterName);
            if (!ActionParameterInfoCheckSetValue(value, parameterType, actionParameterInfo))
                return;

            actionParameterInfo.ParameterType = parameterType;
            actionParameterInfo.Value = value;

        }

        /// <summary>
        /// Returns true when the write should go ahead: missing info or null over null gives false;
        /// a stored non-null value with the same ParameterType that equals the new value gives
        /// false. Example: stored "SelectAtRuntime" typed ExportLocation, new "SelectAtRuntime"
        /// typed ExportLocation gives false, while the same string with another type, or null over
        /// it, gives true.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Invoked with valid argument value")]
        private bool ActionParameterInfoCheckSetValue(object value, Type parameterType, IActionParameterInfo actionParameterInfo)
        {
            if (actionParameterInfo == null)
                return false;

            if (actionParameterInfo.Value == null && value == null)
                return false;

            if (actionParameterInfo.Value != null)
            {
                if (actionParameterInfo.ParameterType == parameterType)
                {
                    // Equals is called on the stored value, so a null new value here counts as
                    // different and falls through to true.
                    if (actionParameterInfo.Value.Equals(value) || ReferenceEquals(actionParameterInfo.Value, value))
                        return false;
                }
            }

            return true;
        }

        void IDisposable.Dispose()
        {
            // The explicit IDisposable implementation calls the Dispose of the base view model.
            base.Dispose();
        }

        #region IActionEditor

        string IActionEditor.ActionName
        {
            get
            {
                return ActionName;
            }

            set
            {
                ActionName = value;
            }
        }

        Core.Api.Actions.Interfaces.IAction IActionEditor.Action
        {
            get
            {
                return Action;
            }

            set
            {
                Action = value;
            }
        }

        object IActionEditor.Control
        {
            get
            {
                return Control;
            }
        }

        int IActionEditor.Height
        {
            get { throw new NotImplementedException(); }
        }
        #endregion  
    }
}
