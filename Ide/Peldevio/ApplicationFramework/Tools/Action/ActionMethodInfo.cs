/*
 * Describes one method that an action invokes: the object it targets, how that object is
 * referenced, its UI event, its parameters, and flags such as audit trail and async. Most settable
 * properties raise PropertyChanged under their own name. The object also subscribes to each
 * attached parameter's PropertyChanged, so a parameter edit is raised again here under the
 * parameter's property name, and an owning Action passes it further up. IsValid checks the fields
 * locally, while IsActionReferenceObjectValid asks the global reference service whether the
 * referenced object exists. Clone builds a separate copy, including a cloned parameter list that
 * is wired to the copy.
 */
using System;
using System.ComponentModel;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Component.Api.ComponentModel;


namespace Peldevio.ApplicationFramework.Tools.Action
{
    /// <summary>
    /// Method in an action.
    /// </summary>
    [Serializable]
    public class ActionMethodInfo : NotifyPropertyChanged, IActionMethodInfo, ICloneable
    {
        #region data

        private bool m_ExplicitAuditTrail;
		/// <summary>
		/// Project is the default, so a new instance references a project object until told
		/// otherwise; with its empty ObjectName it still fails IsValid.
		/// </summary>
		private ReferenceType m_ReferenceType = ReferenceType.Project;
        private string m_ObjectParentName = string.Empty;
        private string m_ObjectName = string.Empty;
		private string m_ObjectPath = string.Empty;
        private string m_ObjectPathProvider = string.Empty;
		private string m_EventName = string.Empty;
        private string m_Name = string.Empty;

		private string m_EventDeclaration = string.Empty;

		/// <summary>
		/// Starts as an empty list, so AddActionParameter works on a new instance without a list
		/// being assigned first.
		/// </summary>
		private ActionParameterInfoList m_ActionParameterInfo = new ActionParameterInfoList();

        #endregion

        #region ctor

        public ActionMethodInfo()
        {
        }

        public ActionMethodInfo(string name)
        {
            this.Name = name;
        }

        #endregion

        #region properties

        public string Name
        {
            get
            {
                return this.m_Name;
            }
            set
            {
                if (this.m_Name == value)
                {
                    return;
                }
                this.m_Name = value;

                this.FirePropertyChanged("Name");
            }
        }

        public string ObjectName
        {
            get
            {
                return this.m_ObjectName;
            }
            set
            {
                if (this.m_ObjectName == value)
                {
                    return;
                }
                this.m_ObjectName = value;

                this.FirePropertyChanged("ObjectName");
            }
        }

		/// <summary>
		/// Name of the UI event.
		/// </summary>
		public string EventName
		{
			get
			{
				return this.m_EventName;
			}
			set
			{
				if (this.m_EventName == value)
				{
					return;
				}
				this.m_EventName = value;

				this.FirePropertyChanged("EventName");
			}
		}

		/// <summary>
		/// The UI event declaration.
		/// </summary>
		public string EventDeclaration
		{
			get
			{
				// Derived on every read rather than stored: an EventName of "Click" gives
				// "Do__Click", and an empty EventName gives just "Do__".
				return "Do__" + this.EventName;
			}
		}

		/// <summary>
		/// Parameters of this method.
		/// </summary>
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
		public ActionParameterInfoList ActionParameterInfo
		{
			get
			{
				return this.m_ActionParameterInfo;
			}
			set
			{
				// Handlers are moved from each item of the old list to each item of the new list,
				// so edits to parameters in a replaced list are no longer relayed.
				var oldActionParameterInfo = this.m_ActionParameterInfo;

                if (oldActionParameterInfo != null)
                {
                    this.DetachPropertyChanged(oldActionParameterInfo);
                }

				this.m_ActionParameterInfo = value;

                // A null list is stored without any notification, and AddActionParameter then
                // throws NullReferenceException on it.
                if (this.m_ActionParameterInfo != null)
                {
                    this.AttachPropertyChanged(this.m_ActionParameterInfo);

                    this.FirePropertyChanged("ActionParameterInfo");
                }
			}
		}

		#endregion

		#region ValidationProperties

		public ReferenceType ReferenceType
		{
			get 
			{ 
				return this.m_ReferenceType;
			}
			set 
			{ 
				if(this.m_ReferenceType == value)
				{
					return;
				}

				this.m_ReferenceType = value;

                this.FirePropertyChanged("ReferenceType");
			}
		}

        /// <summary>
        /// Name of the object which is related to this action. 
        /// </summary>
        public string ObjectParentName
        {
            get
            {
                return this.m_ObjectParentName;
            }
            set
            {
                if (this.m_ObjectParentName == value)
                {
                    return;
                }
                this.m_ObjectParentName = value;

                this.FirePropertyChanged("ObjectParentName");
            }
        }

		#endregion

		/// <summary>
		/// True if the reference type and the object name are given.
		/// </summary>
		public bool IsValid
		{
			get 
			{
			    // For example, ReferenceType Project with ObjectName "Grid1" is valid, while None,
			    // or a null or empty ObjectName, is not. Whether the object actually exists is not
			    // checked here.
			    if (this.m_ReferenceType == ReferenceType.None ||
			        string.IsNullOrEmpty(this.m_ObjectName))
			    {
			        return false;
			    }

			    return true;
			}
        }

		#region IActionMethodInfo
		bool IActionMethodInfo.IsActionReferenceObjectValid()
		{
            // The result of GetService is used without a null check, so an IGlobalReferenceService
            // must be registered before this is called.
            var globalReferenceService = Core.Api.Service.ServiceContainerCF.GetService<IGlobalReferenceService>();

			if (this.ReferenceType == ReferenceType.LibraryObject)
			{
                // Library objects are looked up by a composite key; for example, parent "Lib" and
                // object "Grid1" give "Lib->Grid1".
                return globalReferenceService.Exists(string.Format("{0}->{1}", this.m_ObjectParentName, this.m_ObjectName));
			}
		
			if (this.ReferenceType == ReferenceType.Project)
			{
                return globalReferenceService.Exists(this.m_ObjectName);
			}

			// Any other reference type, including None, reports the object as missing.
			return false;
        }

        void IActionMethodInfo.AddActionParameter(IActionParameterInfo parameterInfo)
        {
            this.AddActionParameter(parameterInfo);
        }
        #endregion
		
        #region IActionMethodInfo Members
        /// <summary>
        /// Object Path to provider.
        /// </summary>
        public string ObjectPathProvider
        {
            get 
            { 
                return this.m_ObjectPathProvider;
            }
            set 
            { 
                // Unlike the other setters, this one has no equality check, so every assignment
                // raises PropertyChanged, even when the value is unchanged.
                this.m_ObjectPathProvider = value; 
                          
                this.FirePropertyChanged("ObjectPathProvider");
            }
        }

		/// <summary>
		/// Gets/sets the object path.
		/// </summary>
		public string ObjectPath
		{
			get
			{
				return this.m_ObjectPath;
			}
			set
			{
				if (this.m_ObjectPath == value)
				{
					return;
				}
				this.m_ObjectPath = value;

				this.FirePropertyChanged("ObjectPath");
			}
		}

		public bool ExplicitAuditTrail
		{
			get
			{
				return this.m_ExplicitAuditTrail;
			}

			set
			{
				if (this.m_ExplicitAuditTrail == value)
				{
					return;
				}

				this.m_ExplicitAuditTrail = value;

				this.FirePropertyChanged("ExplicitAuditTrail");
			}
		}

		/// <summary>
		/// Whether the action's method is awaited: the action service sets it from the action's
		/// attribute (ActionAttribute.IsAsync), and the generated code then takes the async prefix.
		/// </summary>
		public bool IsAsync { get; set; }
        #endregion

        #region methods

        protected virtual void AddActionParameter(IActionParameterInfo parameterInfo)
		{
			// Goes through the ActionParameterInfo getter, so a list that was previously set to
			// null makes this throw. Duplicates are not filtered: adding the same parameter twice
			// also subscribes its handler twice, and each of its changes is then relayed twice.
			this.ActionParameterInfo.Add(parameterInfo);
			
            this.AttachPropertyChanged(parameterInfo);

            // Adding to the list raises no per-item event here, so this notification is what tells
            // listeners that the parameter set grew.
            this.FirePropertyChanged("ActionParameterInfo");
		}

        /// <summary>
        /// Clones this instance.
        /// </summary>
        protected virtual object Clone()
        {
			// Values are copied through the new object's setters; EventDeclaration is not copied
			// because it is computed from EventName.
			var clonedActionMethodInfo = new ActionMethodInfo(this.Name)
			{
				 ObjectParentName		= this.ObjectParentName
				,ObjectName				= this.ObjectName
                ,ExplicitAuditTrail     = this.ExplicitAuditTrail
                ,IsAsync                = this.IsAsync
				,ObjectPath				= this.ObjectPath
                ,ObjectPathProvider     = this.ObjectPathProvider
				,EventName				= this.EventName
				,ReferenceType			= this.ReferenceType,
				
			};

			var actionParameterList = this.ActionParameterInfo;

			// With a null list, the copy keeps its own new empty list.
			if(actionParameterList != null)
			{
				// Assigning through the setter subscribes the clone to the items of the cloned
				// list.
				clonedActionMethodInfo.ActionParameterInfo = (ActionParameterInfoList)actionParameterList.Clone();
			}

            return clonedActionMethodInfo;
        }
        #endregion

        #region attach/detach event

        private void AttachPropertyChanged(IActionParameterInfo actionParameterInfo)
        {
            var notifyPropertyChanged = actionParameterInfo as INotifyPropertyChanged;

            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged += this.OnPropertyChanged;
            }
        }

        private void DetachPropertyChanged(IActionParameterInfo actionParameterInfo)
        {
            var notifyPropertyChanged = actionParameterInfo as INotifyPropertyChanged;

            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged -= this.OnPropertyChanged;
            }
        }

        private void AttachPropertyChanged(ActionParameterInfoList actionParameterInfoList)
        {
            // The foreach casts each item to ActionParameterInfo, so a list item of another
            // IActionParameterInfo type throws InvalidCastException here.
            foreach (ActionParameterInfo actionParameterInfo in actionParameterInfoList)
            {
                this.AttachPropertyChanged(actionParameterInfo);
            }
        }

        private void DetachPropertyChanged(ActionParameterInfoList actionParameterInfoList)
        {
            foreach (ActionParameterInfo actionParameterInfo in actionParameterInfoList)
            {
                this.DetachPropertyChanged(actionParameterInfo);
            }
        }            

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The parameter's property name is raised unchanged as this object's own, which lets
            // an owning Action relay it on to the action service.
            this.FirePropertyChanged(e.PropertyName);
        }
        #endregion

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion
    
        /// <summary>Name of the "None" action (NoAction's action name).</summary>
        public const string NoActionName = "None";

        /// <summary>Name of the screen's Show Screen action.</summary>
        public const string ScreenSwitchActionName = Peldevio.ApplicationFramework.Interfaces.Constants.ActionConstants.ShowScreenActionResourceKey;
    }
}
