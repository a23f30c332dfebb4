/*
 * Represents one message of a group: a text, an integer StartValue to EndValue range and a
 * user-facing DisplayName. Name is not set freely but rebuilt by UpdateName as group name,
 * underscore and display name, whenever DisplayName or GroupName is assigned. ISupportInitialize
 * pauses that rebuild between BeginInit and EndInit, so values loaded one by one produce a single
 * final Name. GroupName follows the owning MessageGroup when one is attached and otherwise falls
 * back to a stored value or "Group1". Message, StartValue, EndValue and DisplayName raise a
 * property change only when the value actually changes.
 */
using System;
using System.ComponentModel;

using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;



namespace Peldevio.ApplicationFramework.Tools.MessageLibrary
{
	public class MessageItem : BindableDesignerItemBase, IMessageItem, ISupportInitialize
	{
        #region Fields

        /// <summary>
        /// The default group property name
        /// </summary>
        private const string DefaultGroupPropertyName = "Group1";
        
        /// <summary>
        /// The message text
        /// </summary>
        private string _message;
        
        /// <summary>
        /// The start value
        /// </summary>
        private int _startValue;
        
        /// <summary>
        /// The end value
        /// </summary>
        private int _endValue;

        /// <summary>
        /// The display name
        /// </summary>
        private string _displayName;

        /// <summary>
        /// Gate for UpdateName: true after construction, false between BeginInit and EndInit. While
        /// it is false, DisplayName and GroupName still change but Name keeps its old value.
        /// </summary>
        private bool _allowUpdateName;

        /// <summary>
        /// The group name
        /// </summary>
        private string _groupName;

        /// <summary>
        /// The message group
        /// </summary>
        private MessageGroup _messageGroup;

        /// <summary>
        /// The name format
        /// </summary>
        private const string NameFormat = @"{0}_{1}";
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageItem"/> class.
        /// </summary>
        public MessageItem()
        {
            // Name rebuilding is on from the start, so an item created in code gets a Name on its
            // first DisplayName or GroupName assignment. Message starts empty rather than null,
            // while _displayName and _groupName start null.
            _allowUpdateName = true;
            _message = string.Empty;
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        [PeldevioDisplayName(@"Property_Message")]
        [PeldevioLocalizable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]

        public string Message
        {
            get
            {
                return this._message;
            }
            set
            {
                // Setting the same text returns early, so no PropertyChanged is raised for a no-op
                // assignment.
                if (this._message == value)
                {
                    return;
                }
                this._message = value;

                this.FirePropertyChanged(@"Message");
            }

        }

        /// <summary>
        /// Gets or sets the start value.
        /// </summary>
        /// <value>The start value.</value>
        [PeldevioDisplayName("Property_StartValue")]
        [EditorBrowsable(EditorBrowsableState.Always)]

        public int StartValue
        {
            get
            {
                return this._startValue;
            }
            set
            {
                // The owning group's GetMessageItem treats the range as inclusive: a value of 4.6
                // rounds to 5 and matches an item with StartValue 5. Nothing here requires
                // StartValue to be at most EndValue.
                if (this._startValue == value)
                {
                    return;
                }

                this._startValue = value;

                this.FirePropertyChanged(@"StartValue");
            }
        }

        /// <summary>
        /// Gets or sets the end value.
        /// </summary>
        /// <value>The end value.</value>
        [PeldevioDisplayName(@"Property_EndValue")]
        [EditorBrowsable(EditorBrowsableState.Always)]

        public int EndValue
        {
            get
            {
                return this._endValue;
            }
            set
            {
                if (this._endValue == value)
                {
                    return;
                }

                this._endValue = value;

                this.FirePropertyChanged(@"EndValue");
            }
        }

        /// <summary>
        /// Gets or sets the group.
        /// </summary>
        /// <value>The group.</value>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public MessageGroup MessageGroup
        {
            get
            {
                return this._messageGroup;
            }
            set
            {
                // A plain assignment: it raises no event and does not rebuild Name, even though
                // GroupName and thus Name depend on this group.
                this._messageGroup = value;
            }
        }

        /// <summary>
        /// Gets the parent item to which the designer item instance belongs.
        /// </summary>
        protected override object Parent
        {
            get
            {
                // The owning group serves as the designer parent, so an item with no group has a
                // null Parent.
                return this.MessageGroup;
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Determines whether the given component is a valid sub item.
        /// </summary>
        /// <param name="component">The component to test.</param>
        /// <returns>True if the component is owned by this item; otherwise, false.</returns>
        protected override bool IsSubItemValid(IComponent component)
        {
            // A message item has no sub items, so every component is rejected.
            return false;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [PeldevioBrowsable(false)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // The base setter is skipped when the name is unchanged, so a rebuild that yields
                // the same Name does nothing further.
                if (base.Name == value)
                {
                    return;
                }

                base.Name = value;
            }
        }

        [PeldevioDisplayName(@"Name")]
        [PeldevioCategory(@"Design")]
        [PeldevioParenthesizePropertyName(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        [Attributes.SupportMultiEdit(false)]
        public override string DisplayName
        {
            get
            {
                return this._displayName;
            }
            set
            {
                // Null or empty names are rejected before any state changes, so the item keeps its
                // current display name and Name.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(TextsCF.NameCannotBeEmpty);
                }
                if (value == this._displayName)
                {
                    return;
                }

                // The old value is kept so that a failure in UpdateName or in the change
                // notification restores _displayName before the exception is rethrown.
                var oldValue = this._displayName;

                try
                {
                    this._displayName = value;

                    this.UpdateName();

                    this.FirePropertyChanged(@"DisplayName");
                }
                catch (Exception)
                {
                    this._displayName = oldValue;
                    throw;
                }
            }
        }

        [PeldevioBrowsable(false)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public string GroupName
        {
            get
            {
                // An attached group always wins, so the stored _groupName is used only for an item
                // that has no group.
                if (this.MessageGroup != null)
                {
                    return this.MessageGroup.Name;
                }
                // The getter writes the default into the field, so a later read returns "Group1"
                // even when no group name was ever set.
                if (string.IsNullOrEmpty(this._groupName))
                {
                    this._groupName = DefaultGroupPropertyName;
                }
                return this._groupName;
            }
            set
            {
                // The value is stored and the event raised even when it equals the current one.
                // While a group is attached, the getter ignores this stored value, so the rebuilt
                // Name still uses the group's name.
                this._groupName = value;

                this.UpdateName();

                this.FirePropertyChanged(@"GroupName");
            }
        }

        #endregion Properties

        /// <summary>
        /// Updates the name.
        /// </summary>
        protected virtual void UpdateName()
        {
            if ((this._allowUpdateName) == false)
            {
                return;
            }

            // Example: GroupName "Group1" and DisplayName "Message_0" give Name
            // "Group1_Message_0". Before any DisplayName is set, string.Format turns the null into
            // an empty string and gives "Group1_".
            this.Name = string.Format(NameFormat, this.GroupName, this.DisplayName);
        }

        /// <summary>
        /// Begins the init.
        /// </summary>
        protected virtual void BeginInit()
        {
            // From here until EndInit, assignments to DisplayName and GroupName leave Name
            // unchanged.
            this._allowUpdateName = false;
        }

        /// <summary>
        /// Ends the init.
        /// </summary>
        protected virtual void EndInit()
        {
            // The gate is reopened before the rebuild. Otherwise UpdateName would return at once
            // and Name would keep its value from before BeginInit.
            this._allowUpdateName = true;

            this.UpdateName();
        }
        #endregion Methods

        #region Interface implementations

        /// <summary>
        /// Each IMessageItem member forwards to the public property, so interface callers get the
        /// same change checks and events.
        /// </summary>
        string IMessageItem.Message
        {
            get
            {
                return this.Message;
            }
            set
            {
                this.Message = value;
            }
        }

        int IMessageItem.StartValue
        {
            get
            {
                return this.StartValue;
            }
            set
            {
                this.StartValue = value;
            }
        }

        int IMessageItem.EndValue
        {
            get
            {
                return this.EndValue;
            }
            set
            {
                this.EndValue = value;
            }
        }

        string IMessageItem.Name
        {
            get
            {
                return this.Name;
            }
            set
            {
                this.Name = value;
            }
        }

        string IMessageItem.DisplayName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.DisplayName;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                this.DisplayName = value;
            }
        }

        /// <summary>
        /// Through the interface GroupName is read-only; it can only be assigned through the class.
        /// </summary>
        string IMessageItem.GroupName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.GroupName;
            }
        }

        #region Implementation of ISupportInitialize

        /// <summary>
        /// Signals the object that initialization is starting.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        void ISupportInitialize.BeginInit()
        {
            // Forwards to the protected virtual methods, so a subclass can change the init
            // behaviour by overriding them.
            this.BeginInit();
        }

        /// <summary>
        /// Signals the object that initialization is complete.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        void ISupportInitialize.EndInit()
        {
            this.EndInit();
        }

        #endregion

        #endregion Interface implementations
    }
}
