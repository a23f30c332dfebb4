using System;
using System.Windows;
using Core.Api.Actions.Interfaces;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    /// <summary>
    /// Base for the action editors built from controls: it holds the edited action and its name,
    /// and hands its control and the control's height to the action dialog.
    /// </summary>
    public abstract class ActionEditor : IActionEditor
    {
        private IAction _action;
        private string _actionName;

        protected string ActionName
        {
            get { return _actionName; }
            set { _actionName = value; }
        }

        protected virtual IAction Action
        {
            get { return _action; }
            set { _action = value; }
        }

        /// <summary>
        /// The name of the object the edited action works on; null while no action is set.
        /// </summary>
        protected string ActionObjectName
        {
            get { return Action?.ActionMethodInfo?.ObjectName; }
        }

        /// <summary>
        /// The path of the object instance the edited action works on; null while no action is set.
        /// </summary>
        protected string ActionObjectPath
        {
            get { return Action?.ActionMethodInfo?.ObjectPath; }
        }

        /// <summary>
        /// True once an action is set on the editor.
        /// </summary>
        protected bool HasAction
        {
            get { return Action != null; }
        }

        public abstract object Control { get; }

        /// <summary>
        /// The height the dialog gives the editor: the control's own height.
        /// </summary>
        protected virtual int Height
        {
            get
            {
                switch (Control)
                {
                    case FrameworkElement element:
                        return (int)(double.IsNaN(element.Height) ? element.ActualHeight : element.Height);
                    case System.Windows.Forms.Control control:
                        return control.Height;
                    default:
                        return 0;
                }
            }
        }

        protected virtual void Dispose()
        {
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }

        #region IActionEditor

        string IActionEditor.ActionName
        {
            get { return ActionName; }
            set { ActionName = value; }
        }

        IAction IActionEditor.Action
        {
            get { return Action; }
            set { Action = value; }
        }

        object IActionEditor.Control
        {
            get { return Control; }
        }

        int IActionEditor.Height
        {
            get { return Height; }
        }

        #endregion
    }
}
