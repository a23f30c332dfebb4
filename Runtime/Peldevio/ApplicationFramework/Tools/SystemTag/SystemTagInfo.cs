/*
 * Describes one system tag: its name, optional display name, description, category, default data
 * type, size, access rights, initial value and whether it stays always active. The constructors
 * form a chain, each overload passing on to a longer one until the protected parameterless one
 * sets AlwaysActive to false. Overloads without a size argument use 1. Most setters are private,
 * so after construction values change only through the explicit ISystemTagInfo setters, the public
 * InitialValue setter or, for subclasses, AlwaysActive. Equality and hash code rest on Name alone.
 */
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Tools.SystemTag
{
    /// <summary>
    /// Holds the information for each system tag.
    /// </summary>
    public class SystemTagInfo : ISystemTagInfo
    {
        #region Constructors

        /// <summary>
        /// Every public constructor ends in this one, so AlwaysActive starts as false until the
        /// alwaysActive overload overwrites it afterwards.
        /// </summary>
        protected SystemTagInfo()
        {
            this.AlwaysActive = false;
        }


        /// <summary>
        /// Size becomes 1 and InitialValue is left unset.
        /// </summary>
        public SystemTagInfo(string name, string description, string category, BEDATATYPE defaultDataType,
            AccessRights accessRight)
            : this(name, description, category, defaultDataType, 1, accessRight)
        {
        }

        public SystemTagInfo(string name, string description, string category, BEDATATYPE defaultDataType, short size,
            AccessRights accessRight)
            : this()
        {
            this.Name = name;
            this.Description = description;
            this.Category = category;
            this.DefaultDataType = defaultDataType;
            this.Size = size;
            this.AccessRight = accessRight;
        }

        public SystemTagInfo(string name, string description, string category, BEDATATYPE defaultDataType, AccessRights accessRight, VariantValue initialValue)
            : this(name, description, category, defaultDataType, 1, accessRight, initialValue)
        {
        }

        /// <summary>
        /// DisplayName is set last, after the seven-argument chain has filled in every other value.
        /// </summary>
        public SystemTagInfo(string displayName, string name, string description, string category, BEDATATYPE defaultDataType, short size, AccessRights accessRight, VariantValue initialValue)
            : this(name, description, category, defaultDataType, size, accessRight, initialValue)
        {
            this.DisplayName = displayName;
        }

        public SystemTagInfo(string name, string description, string category, BEDATATYPE defaultDataType, short size, AccessRights accessRight, VariantValue initialValue)
            : this(name, description, category, defaultDataType, size, accessRight)
        {
            this.InitialValue = initialValue;
        }

        /// <summary>
        /// The rest of the chain runs first, so AlwaysActive holds false until this line replaces
        /// it.
        /// </summary>
        public SystemTagInfo(string name, string description, string category, BEDATATYPE defaultDataType, short size, AccessRights accessRight, VariantValue initialValue, bool alwaysActive)
            : this(name, description, category, defaultDataType, size, accessRight, initialValue)
        {
            this.AlwaysActive = alwaysActive;
        }

        #endregion

        #region Properties

        public string DisplayName
        {
            // Falls back to Name when the display name is null or empty; for example a tag built
            // without a displayName and named X reports X here.
            get { return string.IsNullOrEmpty(_displayName) ? this.Name : _displayName; }
            private set { _displayName = value; }
        }

        /// <summary>
        /// Gets the Name of the system tag.
        /// </summary>
        [SupportMultiEdit(false)]
        public virtual string Name
        {
            get { return _name; }
            private set { _name = value; }
        }

        /// <summary>
        /// Gets the description of the system tag.
        /// </summary>
        public virtual string Description
        {
            get { return _description; }
            private set { _description = value; }
        }

        /// <summary>
        /// Gets the category of the system tag.
        /// </summary>
        public virtual string Category
        {
            get { return _category; }
            private set { _category = value; }
        }

        /// <summary>
        /// Gets the DataType of the system tag.
        /// </summary>
        public BEDATATYPE DefaultDataType
        {
            get { return _defaultDataType; }
            private set { _defaultDataType = value; }
        }

        /// <summary>
        /// Gets the Size of the system tag.
        /// </summary>
        public short Size
        {
            get { return _size; }
            private set { _size = value; }
        }


        /// <summary>
        /// Gets In which modes this system tag can be used.
        /// </summary>
        public AccessRights AccessRight
        {
            get { return _accessRight; }
            private set { _accessRight = value; }
        }

        /// <summary>
        /// Unlike the other properties, InitialValue has a public setter, while the ISystemTagInfo
        /// view exposes it as read-only.
        /// </summary>
        public virtual VariantValue InitialValue
        {
            get { return _initialValue; }
            set { _initialValue = value; }
        }

        public virtual bool AlwaysActive
        {
            get { return _alwaysActive; }
            // The protected setter lets subclasses such as SystemTagInfoDuplex set the flag after
            // the base constructors have run.
            protected set { _alwaysActive = value; }
        }

        #endregion

        #region Explicit interface implementation

        /// <summary>
        /// These explicit setters give callers that use the interface write access that the class's
        /// own private setters withhold.
        /// </summary>
        string ISystemTagInfo.DisplayName
        {
            get { return this.DisplayName; }
            set { this.DisplayName = value; }
        }

        /// <summary>
        /// Renaming through the interface changes the results of Equals and GetHashCode, so do not
        /// rename a tag while it sits in a hashed collection.
        /// </summary>
        string ISystemTagInfo.Name
        {
            get { return this.Name; }
            set { this.Name = value; }
        }

        string ISystemTagInfo.Description
        {
            get { return this.Description; }
            set { this.Description = value; }
        }

        string ISystemTagInfo.Category
        {
            get { return this.Category; }
            set { this.Category = value; }
        }

        VariantValue ISystemTagInfo.InitialValue
        {
            get { return this.InitialValue; }
        }

        bool ISystemTagInfo.AlwaysActive
        {
            get { return this.AlwaysActive; }
            set { this.AlwaysActive = value; }
        }


        #endregion

        #region Fields

        private string _displayName;
        private string _name;
        private string _description;
        private string _category;

        private BEDATATYPE _defaultDataType;
        private short _size;
        private AccessRights _accessRight;
        private VariantValue _initialValue;
        private bool _alwaysActive;
        #endregion

        #region object: Equals, GetHashCode

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // Only another SystemTagInfo or subclass with the same Name counts as equal, compared
            // with ordinal string equality. Description, data type and the other fields are
            // ignored.
            var systemTagInfo = obj as SystemTagInfo;
            return systemTagInfo != null && this.Name == systemTagInfo.Name;
        }

        public override int GetHashCode()
        {
            // Hashes Name only, which matches Equals so that equal tags share a hash. Name must be
            // non-null for this call.
            return this.Name.GetHashCode();
        }

        #endregion
    }
}
