using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public class LanguageInfo : NotifyPropertyChangedCF, ILanguageInfo, IPeldevioNotifyPropertyChanging, IPeldevioNotifyPropertyChanged, IProtectableItem, IPublic, IProjectGuid
    {
        /// <summary>
        /// Default Language
        /// </summary>
        public static readonly LanguageInfo Default = new LanguageInfo("en-US", "en-US");

        /// <summary>
        /// The first index for a language in the language table.
        /// </summary>
        /// <remarks>Default is always index 0 but not in our table.</remarks>
        public const int FirstLanguageIndex = 1;

        /// <summary>
        /// The min height of a cell.
        /// </summary>
        private const int MINIMUM_ROW_HEIGHT_DELTA = -99;

        /// <summary>
        /// The maximal height of a cell.
        /// </summary>
        private const int MAXIMUM_ROW_HEIGHT_DELTA = 500;

        private int _index;
        private string _name;
        private bool _useInRuntime;
        private string _languageLayoutName;
        private string _fontName;
        private int _rowHeightDelta;
        private EventHandler<PropertyChangingEventArgs> _propertyChanging;
        private EventHandler<ExtendedPropertyChangedEventArgs> _extendedPropertyChanged;
        private bool m_WordWrapAdjust;
        private Guid _projectGuid;
        private bool _isPublic;

        public LanguageInfo()
        {
            _useInRuntime = true;
            _index = FirstLanguageIndex;
            IsPublic = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageInfo"/> class for the language <paramref name="name"/> and the
        /// keyboard <paramref name="keyboardLayoutName"/>.
        /// </summary>
        /// <param name="name">the name of the language</param>
        /// <param name="keyboardLayoutName">the keyboard layout that should be used for this language</param>
        public LanguageInfo(string name, string keyboardLayoutName)
            : this()
        {
            Name = name;
            KeyboardLayoutName = keyboardLayoutName;
        }

        /// <summary>
        /// Index Property
        /// </summary>
        [PeldevioDisplayName("Property_Index")]
        [SupportMultiEdit(false)]
        public virtual int Index
        {
            get { return _index; }
            set
            {
                if (_index == value)
                {
                    return;
                }

                if (value == 0)
                {
                    throw new ArgumentException(TextsCF.InvalidIndexZeroReservedForDefaultLanguage);
                }

                var oldValue = _index;

                var args = new PropertyChangingEventArgs("Index", _index, value);
                OnPropertyChanging(args);
                if (!args.Cancel)
                {
                    _index = value;
                    FirePropertyChanged("Index");
                    OnExtendedPropertyChanged(new ExtendedPropertyChangedEventArgs("Index", oldValue, value));
                }
                else if (args.CancellationReason == CancellationReason.None)
                {
                    throw new ArgumentException(TextsCF.InvalidIndexMustBeAUniqueInteger, "Index");
                }
            }
        }

        /// <summary>
        /// Name Property
        /// </summary>
        [PeldevioDisplayName("Property_Name")]
        [SupportMultiEdit(false)]
        public virtual string Name
        {
            get { return _name; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(TextsCF.NameCannotBeEmpty);
                }

                var oldValue = _name;

                var args = new PropertyChangingEventArgs("Name", _name, value);
                OnPropertyChanging(args);
                if (!args.Cancel)
                {
                    SetAndFirePropertyChanged("Name", ref _name, value);
                    OnExtendedPropertyChanged(new ExtendedPropertyChangedEventArgs("Name", oldValue, value));
                }
            }
        }

        /// <summary>
        /// UseInRuntime Property
        /// </summary>
        [PeldevioDisplayName("Property_UseInRuntime")]
        public virtual bool UseInRuntime
        {
            get { return _useInRuntime; }
            set
            {
                if (_useInRuntime == value)
                {
                    return;
                }

                _useInRuntime = value;
                FirePropertyChanged("UseInRuntime");
            }
        }

        public virtual bool WordWrapAdjust
        {
            get { return m_WordWrapAdjust; }
            set
            {
                if (m_WordWrapAdjust == value)
                {
                    return;
                }

                m_WordWrapAdjust = value;
                FirePropertyChanged("WordWrapAdjust");
            }
        }

        /// <summary>
        /// KeyboardLayoutName Property
        /// </summary>
        [PeldevioDisplayName("Property_KeyboardLayoutName")]
        public virtual string KeyboardLayoutName
        {
            get { return _languageLayoutName; }
            set
            {
                if (_languageLayoutName == value)
                {
                    return;
                }

                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(TextsCF.KeyboardCannotBeEmpty);
                }
                _languageLayoutName = value;
                FirePropertyChanged("KeyboardLayoutName");
            }
        }

        /// <summary>
        /// FontName Property
        /// </summary>
        [PeldevioDisplayName("Property_FontName")]
        public virtual string FontName
        {
            get { return _fontName; }
            set
            {
                if (_fontName == value)
                {
                    return;
                }

                _fontName = value;
                FirePropertyChanged("FontName");
            }
        }

        /// <summary>
        /// FontOffset Property
        /// </summary>
        [PeldevioDisplayName("Property_FontOffset")]
        public virtual int FontOffset
        {
            get { return _rowHeightDelta; }
            set
            {
                if (_rowHeightDelta == value)
                {
                    return;
                }

                CheckHeightDelta(value);

                _rowHeightDelta = value;
                FirePropertyChanged("FontOffset");
            }
        }

        #region IPeldevioNotifyPropertyChanged

        protected virtual event EventHandler<PropertyChangingEventArgs> PropertyChanging
        {
            add { _propertyChanging += value; }
            remove { _propertyChanging -= value; }
        }

        protected virtual event EventHandler<ExtendedPropertyChangedEventArgs> ExtendedPropertyChanged
        {
            add { _extendedPropertyChanged += value; }
            remove { _extendedPropertyChanged -= value; }
        }

        event EventHandler<PropertyChangingEventArgs> IPeldevioNotifyPropertyChanging.PropertyChanging
        {
            add { PropertyChanging += value; }
            remove { PropertyChanging -= value; }
        }

        event EventHandler<ExtendedPropertyChangedEventArgs> IPeldevioNotifyPropertyChanged.ExtendedPropertyChanged
        {
            add { ExtendedPropertyChanged += value; }
            remove { ExtendedPropertyChanged -= value; }
        }

        #endregion

        #region Equality Methods

        /// <summary>
        /// Determines whether the specified LanguageInfo is equal to the current
        /// <see cref="LanguageInfo"/>.
        /// </summary>
        /// <param name="obj">LanguageInfo to compare with the current
        /// <see cref="LanguageInfo"/>.</param>
        /// <returns>true if the specified LanguageInfo has the same value as the current
        /// <see cref="LanguageInfo"/>; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != typeof(LanguageInfo))
            {
                return false;
            }
            return Equals((LanguageInfo) obj);
        }

        /// <summary>
        /// Determines whether the specified LanguageInfo is equal to the current
        /// <see cref="LanguageInfo"/>.
        /// </summary>
        /// <param name="obj">LanguageInfo to compare with the current
        /// LanguageInfo.</param>
        /// <returns>true if the specified LanguageInfo has the same value as the current
        /// LanguageInfo; otherwise, false.</returns>
        public bool Equals(LanguageInfo obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return Equals(obj._name, _name);
        }

        /// <summary>
        /// Returns the hash code for the name of this language.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            if (_name == null)
            {
                return 0;
            }
            return _name.GetHashCode();
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="LanguageInfo"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="LanguageInfo"/>.
        /// </returns>
        public override string ToString()
        {
            return $"{(Name.Equals(SpecialLanguageName.LandlineProjection) ? 0 : Index)} ({Name}";
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fires the PropertyChanging event.
        /// </summary>
        private void OnPropertyChanging(PropertyChangingEventArgs e)
        {
            if (_propertyChanging != null)
            {
                _propertyChanging(this, e);
            }
        }

        /// <summary>
        /// Fires the ExtendedPropertyChanged event.
        /// </summary>
        /// <param name="e">The ExtendedPropertyChangedEventArgs</param>
        private void OnExtendedPropertyChanged(ExtendedPropertyChangedEventArgs e)
        {
            if (_extendedPropertyChanged != null)
            {
                _extendedPropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Checks whether the value for the row height is valid.
        /// </summary>
        /// <param name="value">The row height that must be tested.</param>
        /// <exception cref="ArgumentException">Throws ArgumentException if the value is invalid.</exception>
        private void CheckHeightDelta(int value)
        {
            if (value < MINIMUM_ROW_HEIGHT_DELTA || value > MAXIMUM_ROW_HEIGHT_DELTA)
            {
                throw new ArgumentException(string.Format(TextsCF.ChooseValueBetweenMinAndMax, MINIMUM_ROW_HEIGHT_DELTA, MAXIMUM_ROW_HEIGHT_DELTA));
            }
        }

        #endregion

        #region ILanguageInfo Members

        int ILanguageInfo.Index
        {
            get { return Index; }
            set { Index = value; }
        }

        string ILanguageInfo.Name
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return Name; }
            [System.Diagnostics.DebuggerStepThrough]
            set { Name = value; }
        }

        bool ILanguageInfo.UseInRuntime
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return UseInRuntime; }
            [System.Diagnostics.DebuggerStepThrough]
            set { UseInRuntime = value; }
        }

        string ILanguageInfo.KeyboardLayoutName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return KeyboardLayoutName; }
            [System.Diagnostics.DebuggerStepThrough]
            set { KeyboardLayoutName = value; }
        }

        string ILanguageInfo.FontName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return FontName; }
            [System.Diagnostics.DebuggerStepThrough]
            set { FontName = value; }
        }

        int ILanguageInfo.FontOffset
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return FontOffset; }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                FontOffset = value;
            }
        }

        bool ILanguageInfo.WordWrapAdjust
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return WordWrapAdjust; }
            [System.Diagnostics.DebuggerStepThrough]
            set { WordWrapAdjust = value; }
        }

        #endregion

        #region IProtectableItem Members

        /// <summary>
        /// ProjectGuid Property
        /// </summary>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [ForceProjectSerialization]
        public Guid ProjectGuid
        {
            get { return _projectGuid; }
            set { _projectGuid = value; }
        }

        #endregion

        #region IPublic Members

        public bool IsPublic
        {
            get { return _isPublic; }
            set { _isPublic = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageInfo"/> class for the language <paramref name="name"/>
        /// named by the user (e.g. a column of an imported file).
        /// </summary>
        /// <param name="name">the name of the language</param>
        /// <param name="isUserDefined">whether the user named the language</param>
        public LanguageInfo(string name, bool isUserDefined)
            : this()
        {
            Name = name;
        }
    }
}
