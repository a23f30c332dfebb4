/*
 * SecurityUser holds one security account: its name, a plain password string, a password hash, a
 * description, group membership and the lockout, emergency, history and visibility state that
 * callers read and write. Group membership is stored as a single SecurityGroups flags value; the
 * SecurityGroups list property converts between those flags and ISecurityGroup objects supplied by
 * the security service from ServiceContainerCF. Most setters report changes through
 * FirePropertyChanged to handlers attached via the explicitly implemented INotifyPropertyChanged
 * event. The ISecurityUser members forward to the public ones, except PasswordHistory and
 * PasswordLastChanged, which exist only on the interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Resources;
using System.Windows.Forms;
using System.Xml.Serialization;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    [EditorBrowsable(EditorBrowsableState.Always)]
    public partial class SecurityUser : ISecurityUser, INotifyPropertyChanged, IProtectableItem, IPublic, IProjectGuid
    {
        #region Fields

        /// <summary>
        /// The Username setter compares against this exact, case-sensitive name and lets it skip
        /// name-creation validation.
        /// </summary>
        private const string securityOperator = "operator";
        /// <summary>
        /// These names are passed to FirePropertyChanged and must match the property names so that
        /// binding listeners react; Password and PasswordHash pass literals instead.
        /// </summary>
        private const string propNameUsername = "Username";
        private const string propNameDescription = "Description";
        private const string propNameGroups = "Groups";
        private const string propNameSecurityGroups = "SecurityGroups";
        private const string propNameFailedLoginAttempts = "FailedLoginAttempts";
        private const string propNameLastFailedLoginAttempt = "LastFailedLoginAttempt";
        private const string propNameIsLocked = "IsLocked";
        private const string propNameIsEmergencyUser = "IsEmergencyUser";
        private const string propNameIsPublic = "IsPublic";
        private const string propNamePasswordHistory = "PasswordHistory";
        private const string propNamePasswordLastChanged = "PasswordLastChanged";

        private string username;
        private string password;
        /// <summary>
        /// Not set by the default constructor, so it stays null until the two-argument constructor
        /// or the setter assigns it.
        /// </summary>
        private byte[] passwordHash;
        private string description;
        private bool isErasableField;
        /// <summary>
        /// A flags value; each group the user belongs to is one bit, combined through
        /// SecurityGroup.FlagGroup and UnflagGroup.
        /// </summary>
        private SecurityGroups groupsField;
        /// <summary>
        /// Backing delegate for the explicit PropertyChanged event; FirePropertyChanged invokes it.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        /// <summary>
        /// Cached by NameCreationService only once a lookup returns non-null.
        /// </summary>
        private INameCreationServiceCF nameCreationService;
        private Guid projectGuid;
        private bool isPublic;
        private int failedLoginAttempts;
        private DateTime? lastFailedLoginAttempt;
        private bool isLocked;
        private bool isEmergencyUser;
        /// <summary>
        /// Starts as an empty list in the default constructor, but the interface setter can replace
        /// it with any list.
        /// </summary>
        private List<byte[]> passwordHistory;
        private DateTime? passwordLastChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// Strings start as string.Empty rather than null, and groups start as NoGroups, so a new
        /// user belongs to no group.
        /// </summary>
        public SecurityUser()
        {
            username = string.Empty;
            password = string.Empty;
            description = string.Empty;
            passwordHistory = new List<byte[]>();

            // Erasable fields
            isErasableField = true;

            // Set to true by default.
            isPublic = true;

            // Access Rights
            groupsField = global::Peldevio.ApplicationFramework.Interfaces.SecurityGroups.NoGroups;

            // Hack for fix C166990.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                // While in design mode, new users are created as not erasable; otherwise they stay
                // erasable.
                IsErasable = false;
            }
        }

        /// <summary>
        /// Creates a new SecurityUser.
        /// </summary>                
        public SecurityUser(string username, byte[] passwordHash)
            : this()
        {
            // Assigns the fields directly, so the Username validation is bypassed and a null or
            // empty name is accepted here.
            this.username = username;
            this.passwordHash = passwordHash;
        }

        #endregion

        #region INameCreationService Property

        /// <summary>
        /// This property returns the INameCreationService instance in a null safe way.
        /// The INameCreationService is not always available, so this property may return null.
        /// </summary>
        private INameCreationServiceCF NameCreationService
        {
            get
            {
                // Because only a non-null result is cached, every read repeats the lookup until
                // the service becomes available.
                if (nameCreationService == null)
                {
                    nameCreationService = ServiceContainerCF.GetServiceSafe<INameCreationServiceCF>();
                }

                return nameCreationService;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Specifies the unique name of the user.
        /// </summary>        
        [EditorBrowsable(EditorBrowsableState.Always)]
        [SupportMultiEdit(false)]
        public string Username
        {
            get { return username; }
            set
            {
                // Rejected before any name validation runs.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(MultiLanguageCFExtension.GetTranslation(TextsCF.UserNameCannotBeNullOrEmpty));
                }

                // If no name creation service is available, any non-empty name is accepted; the
                // design-time operator name is accepted in every case.
                if (!IsDesignTimeOperator(value) &&
                    this.NameCreationService != null &&
                    !NameCreationService.IsValidName(value))
                {
                    throw new ArgumentException(MultiLanguageCFExtension.GetTranslation(TextsCF.InvalidUsernameOrPassword));
                }

                // The event fires even when the value is unchanged, unlike IsPublic.
                username = value;

                FirePropertyChanged(propNameUsername);
            }
        }

        private bool IsDesignTimeOperator(string username)
        {
            return username == securityOperator;
        }

        /// <summary>
        /// Specifies the password for this user.
        /// </summary>
        public string Password
        {
            get { return password; }
            set
            {
                // Setting the password does not touch PasswordHash, and setting the hash does not
                // touch Password; this class keeps no link between them.
                password = value;

                FirePropertyChanged("Password");
            }
        }

        /// <summary>
        /// Specifies the password hash of the SecurityUser.
        /// </summary>
        public byte[] PasswordHash
        {
            get { return passwordHash; }
            set
            {
                passwordHash = value;

                FirePropertyChanged("PasswordHash");
            }
        }

        /// <summary>
        /// Specifies a description for this user.
        /// </summary>        
        [EditorBrowsable(EditorBrowsableState.Always)]
        public string Description
        {
            get { return description; }
            set
            {
                description = value;

                FirePropertyChanged(propNameDescription);
            }
        }

        /// <summary>
        /// This identifies the different user access types available within the system. 
        /// A user can be a member of one or more groups. Groups are flags, multiple groups 
        /// may be specified by OR'ing them together.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public SecurityGroups Groups
        {
            get { return groupsField; }
            set
            {
                groupsField = value;

                FirePropertyChanged(propNameGroups);
            }
        }

        /// <summary>
        /// Determines whether this user belongs to an invisible group.
        /// </summary>
        protected bool BelongsToAnInvisibleGroup
        {
            get
            {
                // Is there any of our groups whose users are not visible in runtime?
                foreach (ISecurityGroup group in SecurityGroups)
                {
                    if (group.UsersInvisibleInRuntime)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool IsErasable
        {
            get { return isErasableField; }
            set { isErasableField = value; }
        }

        public Guid ProjectGuid
        {
            get { return projectGuid; }
            set { projectGuid = value; }
        }

        /// <summary>
        /// Specifies the groups that the user is part of.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        protected StringComparableList<ISecurityGroup> SecurityGroups
        {
            get
            {
                // Uses GetService rather than GetServiceSafe, and builds a new list on each read,
                // so edits to the returned list do not change groupsField.
                ISecurityServiceCF securityService = ServiceContainerCF.GetService<ISecurityServiceCF>();

                return new StringComparableList<ISecurityGroup>(securityService.GetSecurityGroups(Groups));
            }
            set
            {
                // The flags are rebuilt from scratch: an empty list leaves NoGroups, and a list
                // holding groups with flags A and B yields A OR B.
                this.groupsField = global::Peldevio.ApplicationFramework.Interfaces.SecurityGroups.NoGroups;

                foreach (ISecurityGroup group in value)
                {
                    // Reads this.Groups, which returns groupsField, so each iteration adds one
                    // more flag to those already set.
                    this.groupsField = SecurityGroup.FlagGroup(this.Groups, group.Group);
                }

                // Raises the SecurityGroups name only; listeners watching Groups are not told,
                // although the flags changed.
                FirePropertyChanged(propNameSecurityGroups);
            }
        }

        #endregion

        #region Support Methods

        /// <summary>
        /// This method will fire the PropertyChanged event.
        /// </summary>
        protected void FirePropertyChanged(string propertyName)
        {
            // With no subscribers, nothing is raised.
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Summary statement used in select dialogs.
        /// </summary>
        public override string ToString()
        {
            // Select dialogs display the user by this text.
            return Username;
        }

        public int FailedLoginAttempts
        {
            get { return failedLoginAttempts; }
            set
            {
                // No range check is made and IsLocked is not derived from this count; the two
                // values are set independently.
                failedLoginAttempts = value;
                FirePropertyChanged(propNameFailedLoginAttempts);
            }
        }

        public DateTime? LastFailedLoginAttempt
        {
            get { return lastFailedLoginAttempt; }
            set
            {
                lastFailedLoginAttempt = value;
                FirePropertyChanged(propNameLastFailedLoginAttempt);
            }
        }

        public bool IsLocked
        {
            get { return isLocked; }
            set
            {
                isLocked = value;
                FirePropertyChanged(propNameIsLocked);
            }
        }

        public bool IsEmergencyUser
        {
            get { return isEmergencyUser; }
            set
            {
                isEmergencyUser = value;
                FirePropertyChanged(propNameIsEmergencyUser);
            }
        }

        #endregion

        #region Explicit IUserInterface Implementations

        #region Design Time Explicit Implmentation.

        string ISecurityUser.Username
        {
            get { return Username; }
            set { Username = value; }
        }

        string ISecurityUser.Password
        {
            get { return Password; }
            set { Password = value; }
        }

        byte[] ISecurityUser.PasswordHash
        {
            get { return PasswordHash; }
            set { PasswordHash = value; }
        }

        string ISecurityUser.Description
        {
            get { return Description; }
            set { Description = value; }
        }

        SecurityGroups ISecurityUser.Groups
        {
            get { return Groups; }
            set { Groups = value; }
        }

        bool ISecurityUser.BelongsToAnInvisibleGroup
        {
            get { return BelongsToAnInvisibleGroup; }
        }

        bool ISecurityUser.IsErasable
        {
            get { return IsErasable; }
            set { IsErasable = value; }
        }

        void ISecurityUser.AddToGroup(SecurityGroups group)
        {
            // Changes the flag field directly, so no PropertyChanged is raised; for example, a
            // user in group A who is added to B ends with A OR B.
            this.groupsField = SecurityGroup.FlagGroup(this.Groups, group);
        }

        void ISecurityUser.RemoveFromGroup(SecurityGroups group)
        {
            // Like AddToGroup, this bypasses the Groups setter and raises no event.
            this.groupsField = SecurityGroup.UnflagGroup(this.Groups, group);
        }

        bool ISecurityUser.BelongsToGroup(SecurityGroups group)
        {
            // The result comes from SecurityGroup.IsAnyGroupFlagged applied to the user's current
            // flags and the flags passed in.
            return SecurityGroup.IsAnyGroupFlagged(this.Groups, group);
        }

        #endregion

        #region RunTime Explicit Implmentation.  

        IList<ISecurityGroup> ISecurityUser.SecurityGroups
        {
            get { return SecurityGroups; }
            // The incoming list is wrapped and then turned into flags by the SecurityGroups
            // setter; the list object itself is not kept.
            set { SecurityGroups = new StringComparableList<ISecurityGroup>(value); }
        }

        bool ISecurityUser.IsPublic
        {
            [DebuggerStepThrough]
            get { return IsPublic; }

            [DebuggerStepThrough]
			set { IsPublic  = value; }
        }

        #endregion        

        #region INotifyPropertyChanged Implementation

        /// <summary>
        /// This event is called whenever a property is changed.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {

                // Handlers are stored on the private delegate, so the event is only reachable
                // through a cast to INotifyPropertyChanged.
                this.propertyChanged += value;
            }
            remove
            {

                this.propertyChanged -= value;
            }
        }

        #endregion

        #region IProjectGuid Implementation

        Guid IProjectGuid.ProjectGuid
        {
            get { return ProjectGuid; }
            set { ProjectGuid = value; }
        }

        #endregion

        #endregion

        #region Public Visibility Support

        /// <summary>
        /// This property is used in case the item is contained inside a collection,
        /// without being referenced in other area of the solution.
        /// </summary>
        public bool IsPublic
        {
            get { return isPublic; }
            set
            {
                // Assigning the current value raises no event.
                if (isPublic == value)
                {
                    return;
                }
                isPublic = value;
                FirePropertyChanged(propNameIsPublic);
            }
        }


        #endregion

        List<byte[]> ISecurityUser.PasswordHistory
        {
            // Returns the stored list itself, so callers who add to it change the user's history
            // without any PropertyChanged.
            get { return passwordHistory; }
            set
            {
                passwordHistory = value;
                FirePropertyChanged(propNamePasswordHistory);
            }
        }

        DateTime? ISecurityUser.PasswordLastChanged
        {
            // Reachable only through ISecurityUser; null means no change time is recorded.
            get { return passwordLastChanged; }
            set
            {
                passwordLastChanged = value;
                FirePropertyChanged(propNamePasswordLastChanged);
            }
        }
    }
}
