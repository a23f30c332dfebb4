/*
 * Models a named action that wraps one method description and passes that description's change
 * notifications upward. The name is stored on the action, and the method details are stored in an
 * IActionMethodInfo object. Assigning that object subscribes to its PropertyChanged event and
 * removes the subscription from the object it replaces. Each relayed change is raised again on the
 * action under the same property name. It is also reported to the action service when one is
 * registered and SuppressActionChanged is false. Copies are made through ICloneable, which copies
 * the name and clones the method description when that description can be cloned.
 */
using System;
using System.Drawing.Design;
using System.Xml.Serialization;

using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

using Core.Component.Api.ComponentModel;
using System.ComponentModel;
using Core.Api.Actions.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Action
{
    /// <summary>
    /// An action can be used to execute a defined method or a series of methods.
    /// </summary>
    [Serializable]
    public class Action :  NotifyPropertyChanged, IAction, ICloneable
    {
        #region data

        /// <summary>
        /// This is protected so derived actions can read it, but assignments should go through
        /// ActionMethodInfo so the event subscription stays matched to the stored object.
        /// </summary>
        protected IActionMethodInfo m_ActionMethodInfo;
        private string m_Name = string.Empty;

        #endregion

        #region ctor
        /// <summary>
        /// Standard constructor
        /// </summary>
        /// <remarks>
        /// Required by reflection.
        /// </remarks>
        public Action()
        {
        }

        public Action(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="actionMethodInfo">The action method info for the new instance.</param>
        public Action(IActionMethodInfo actionMethodInfo)
            : this(actionMethodInfo.Name)
        {
            // The chained constructor has already read the name from actionMethodInfo, so a null
            // argument throws NullReferenceException before this line runs. This assignment also
            // subscribes to the object's change events.
            this.ActionMethodInfo = actionMethodInfo;
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets/sets whether the action changed event should be fired.
        /// </summary>
        /// <remarks>
        /// Used for designer synchronization. The event could be fired multiple time otherwise.
        /// </remarks>
        [XmlIgnore()]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public bool SuppressActionChanged { get; set; }

        public string Name
        {
            get 
            { 
                return this.m_Name; 
            }
            set
            {
                // Assigning an equal name returns early and raises no PropertyChanged.
                if (this.m_Name == value)
                {
                    return;
                }
                this.m_Name = value;

                this.FirePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Overrides ToString
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        #region IAction Members
        /// <summary>
        /// Gets/sets the action method info.
        /// </summary>
        public virtual IActionMethodInfo ActionMethodInfo
        {
            get
            {
                return this.m_ActionMethodInfo;
            }
            set
            {
                // There is no equality check, so assigning the instance already held detaches and
                // reattaches the same handler and raises the notification again.
                IActionMethodInfo oldActionMethodInfo = this.m_ActionMethodInfo;

                this.DetachPropertyChanged(oldActionMethodInfo);

                this.m_ActionMethodInfo = value;

                // Setting null leaves no subscription and raises no notification, so listeners are
                // not told that the method info was cleared.
                if (this.m_ActionMethodInfo != null)
                {
                    this.AttachPropertyChanged(this.m_ActionMethodInfo);

                    this.FirePropertyChanged("ActionMethodInfo");
                }
            }
        }

        #endregion

        #endregion

        #region methods

        #region clone methods

        /// <summary>
        /// Clones this instance.
        /// </summary>
        protected virtual object Clone()
        {
            // Derived types override this to call Clone<T> with their own type, so the copy keeps
            // the concrete class.
            return this.Clone<Action>();
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        protected virtual T Clone<T>() where T : IAction,new()
        {
            var clonedAction = new T()
            {
				Name					= this.Name,
			};

            // A method info that does not implement ICloneable is not shared with the copy, and
            // the clone is left without one.
            var cloneMethodInfo = this.ActionMethodInfo as ICloneable;
			
            if(cloneMethodInfo != null)
            {
                clonedAction.ActionMethodInfo = (IActionMethodInfo)cloneMethodInfo.Clone();                
            }

            return clonedAction;
        }

        #endregion

        #region attach/detach event

        private void AttachPropertyChanged(IActionMethodInfo actionMethodInfo)
        {
            var notifyPropertyChanged = actionMethodInfo as INotifyPropertyChanged;

            if(notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged += this.OnPropertyChanged;
            }                    
        }

        private void DetachPropertyChanged(IActionMethodInfo actionMethodInfo)
        {
            var notifyPropertyChanged = actionMethodInfo as INotifyPropertyChanged;

            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged -= this.OnPropertyChanged;
            }                
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;

            // The inner property name is raised unchanged; for example, a method info's ObjectName
            // change appears as ObjectName on this action.
            this.FirePropertyChanged(propertyName);

            // GetServiceSafe can return null, for example when no action service is registered,
            // and then only the local notification above is raised.
            var actionService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IActionService>();

            if(actionService == null)
            {
                return;
            }

            // Suppression only silences the service call; the PropertyChanged raised above is
            // still sent.
            if (!this.SuppressActionChanged)
            {
                actionService.FireActionChanged(this);
            }
        }

        #endregion

        #endregion

        #region static helpers

        /// <summary>
        /// Determines whether [is none action] [the specified action].
        /// </summary>
        /// <param name="action">The action.</param>
        protected static bool IsNoneAction(IAction action)
        {            
            // A null action is treated as not being the none action, rather than causing an
            // exception.
            return (action != null) ? action.Name == NetDynamics.Framework.Constants.ScriptConstants.None : false;
        }

        #endregion

        #region ICloneable Members

        object ICloneable.Clone()
        {
            // Routes the interface call to the virtual Clone so that overrides in derived types
            // apply.
            return this.Clone();
        }

        #endregion
    
        /// <summary>The action service's handler for changed actions (set by the service).</summary>
        public static System.Action<object> ActionChangedCallback { get; set; }
    }
}
