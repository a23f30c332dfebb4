using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.PropertyAdapters
{
	#region Class FontInfo

	/// <summary>
	/// A class encapsulating font information for an object.
	/// </summary>
	public class FontInfo : AppearanceInfo, IFontInfo
	{
        #region Properties
        /// <summary>
        /// Name of the font size property
        /// </summary>
        public const string FontSizePropertyName = "FontSize";

        /// <summary>
        /// Name of the font family property
        /// </summary>
        public const string FontFamilyPropertyName = "FontFamily";

        /// <summary>
        /// Name of the font weight property
        /// </summary>
        public const string FontWeightPropertyName = "FontWeight";


        /// <summary>
        /// Name of the font style property
        /// </summary>
        public const string FontStylePropertyName = "FontStyle";

        /// <summary>
        /// Name of the font underline property
        /// </summary>
        public const string TextDecorationsPropertyName = "TextDecorations";


        /// <summary>
        /// Holds the selected font
        /// </summary>
        private FontFamily font;

        /// <summary>
        /// Indicates if the font is bold
        /// </summary>
        private bool bold;

        /// <summary>
        /// Indicates if the font is italic
        /// </summary>
        private bool italic;
        
        /// <summary>
        /// Indicates if the font is underlined
        /// </summary>
        private bool underline;

        /// <summary>
        /// Indicates whether underline option is applicable or not.
        /// </summary>
        private bool isUnderlineAvailable;

        /// <summary>
        /// Font size
        /// </summary>
        private double fontSize;

        /// <summary>
        /// Indicates whether Font family is changed or not.
        /// </summary>
        private bool isFontFamilyChanged;

        /// <summary>
        /// Indicates whether Bold is changed or not.
        /// </summary>
        private bool isBoldChanged;

        /// <summary>
        /// Indicates whether Italic is changed or not.
        /// </summary>
        private bool isItalicChanged;

        /// <summary>
        /// Indicates whether Underline is changed or not.
        /// </summary>
        private bool isUnderlineChanged;

        /// <summary>
        /// Indicates whether font size is changed or not.
        /// </summary>
        private bool isFontSizeChanged;

        /// <summary>
        /// Holds the object that encapsulates brush information
        /// </summary>
        private IBrushInfo brushInfo;

        #region Protected Properties

        /// <summary>
        /// Gets or sets the currently selected font
        /// </summary>
        protected virtual FontFamily Font
        {
            get
            {
                return font;
            }
            set
            {
                // Compares by Source so that a different FontFamily instance naming the same font
                // does not count as a change. A null font on either side reads as a null Source.
                if ((font == null ? null : font.Source) != (value == null ? null : value.Source))
                {
                    font = value;
                    isFontFamilyChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets font size.
        /// </summary>
        protected virtual double FontSize
        {
            get 
            {
                return fontSize;
            }
            set
            {
                // Exact double comparison: setting the same size again leaves the changed flag
                // untouched, while any different value, however close, marks it changed.
                if (fontSize != value)
                {
                    fontSize = value;
                    isFontSizeChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates if the font is Bold
        /// </summary>
        protected virtual bool Bold
        {
            get
            {
                return bold;
            }
            set
            {
                if (bold != value)
                {
                    bold = value;
                    isBoldChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Brush object encapsulating brush info
        /// </summary>
        protected virtual IBrushInfo BrushInfo
        {
            get
            {
                return brushInfo;
            }
            set
            {
                // Only the brush moves across; the local brushInfo instance stays the same, so its
                // own change tracking decides whether the brush is applied and cloned later.
                if (brushInfo.Brush != value.Brush)
                {
                    brushInfo.Brush = value.Brush;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the font is italic
        /// </summary>
        protected virtual bool Italic
        {
            get
            {
                return italic;
            }
            set
            {
                if (italic != value)
                {
                    italic = value;
                    isItalicChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the font is underlined
        /// </summary>
        protected virtual bool Underline
        {
            get
            {
                return underline;
            }
            set
            {
                if (underline != value)
                {
                    underline = value;
                    isUnderlineChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Underline property is available or not.
        /// </summary>
        protected virtual bool IsUnderlineAvailable
        {
            get
            {
                return isUnderlineAvailable;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Font family is changed or not.
        /// </summary>
        protected virtual bool IsFontFamilyChanged
        {
            get
            {
                return isFontFamilyChanged;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Bold is changed or not.
        /// </summary>
        protected virtual bool IsBoldChanged
        {
            get
            {
                return isBoldChanged;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Italic is changed or not.
        /// </summary>
        protected virtual bool IsItalicChanged
        {
            get
            {
                return isItalicChanged;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Underline is changed or not.
        /// </summary>
        protected virtual bool IsUnderlineChanged
        {
            get
            {
                return isUnderlineChanged;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the font size is changed or not.
        /// </summary>
        protected virtual bool IsFontSizeChanged
        {
            get
            {
                return isFontSizeChanged;
            }
        }

        /// <summary>
        /// Gets a value indicating whether any of the properties is changed.
        /// </summary>
        protected override bool IsChanged
        {
            get
            {
                // True if any one font part or the brush changed; the brush counts through its own
                // IsChanged.
                return base.IsChanged
                    || ((IAppearanceInfo)BrushInfo).IsChanged
                    || IsFontFamilyChanged
                    || IsBoldChanged
                    || IsItalicChanged
                    || IsUnderlineChanged
                    || IsFontSizeChanged;
            }
        }
        
        #endregion Protected Properties

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FontInfo" /> class.
        /// </summary>
        /// <param name="dependencyObject">
        /// Dependency object for which the instance is being created
        /// </param>
        /// <param name="brushDependencyProperty">
        /// DependencyProperty of the DependencyObject that is of type Brush
        /// </param>
        public FontInfo(DependencyObject dependencyObject, DependencyProperty brushDependencyProperty)
            : base(dependencyObject, brushDependencyProperty)
		{
            InitFontInfo(dependencyObject, brushDependencyProperty);
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="FontInfo" /> class.
        /// </summary>
        /// <param name="dependencyObject">
        /// Dependency object for which the instance is being created
        /// </param>
        /// <param name="brushDependencyProperty">
        /// DependencyProperty of the DependencyObject that is of type Brush
        /// </param>
        /// <param name="baseValueSource">
        /// BaseValueSource for the dependency property
        /// </param>
        public FontInfo(DependencyObject dependencyObject, DependencyProperty brushDependencyProperty, BaseValueSource baseValueSource)
            : base(dependencyObject, brushDependencyProperty, baseValueSource)
        {
            InitFontInfo(dependencyObject, brushDependencyProperty);
        }

        #endregion Constructor

        #region Overrides of AppearanceInfo

		#region Methods
		
		/// <summary>
		/// Returns a string representation of the data contained in this object.
		/// </summary>
		/// <returns>
		/// A string containing the Font, Size, Bold, Italic, Underline and BrushInfo.
		/// </returns>

		public override string ToString()
		{
			string font = string.Format(
				@"Font={0}, Size={1}, Bold={2}, Italic={3}, Underline={4}, {5}", Font, FontSize, (Bold ? "Yes" : "No"), (Italic ? "Yes" : "No"), (Underline ? "Yes" : "No"), BrushInfo);
			
			return font;
		}
		#endregion

        #region Overrides of AppearanceInfo
        /// <summary>
        /// Clones the current object.
        /// </summary>
        /// <param name="newOwner">
        /// New reference of the DependencyObject that holds DependencyProperty of type Brush.
        /// </param>
        /// <param name="brushDependencyProperty">
        /// New reference of the dependency property that holds the IAppearanceInfo.
        /// </param>
        /// <returns>
        /// The cloned object.
        /// </returns>
        protected override IAppearanceInfo Clone(DependencyObject newOwner,DependencyProperty brushDependencyProperty)
        {
            // The clone starts from the new owner's current values, so only the parts this object
            // marked as changed are copied over. Untouched parts keep whatever the new owner
            // already has.
            IFontInfo cloned = new FontInfo(newOwner, brushDependencyProperty, this.BaseValueSource);
            if (IsFontFamilyChanged)
            {
                cloned.Font = Font;
            }
            if (IsFontSizeChanged)
            {
                // The size is not copied when the new owner's FontSize has a dynamics binding, so
                // a bound size is not overwritten by a fixed value.
                if (!HasDynamicsBinding(@"FontSize", newOwner))
                {
                    cloned.FontSize = FontSize;
                }
            }
            if (IsBoldChanged)
            {
                cloned.Bold = Bold;
            }
            if (IsItalicChanged)
            {
                cloned.Italic = Italic;
            }
            if (IsUnderlineChanged)
            {
                cloned.Underline = Underline;
            }
            // The brush is cloned against the new owner and property, so the copy writes to that
            // owner rather than to this object's.
            if (brushInfo.IsBrushChanged)
            {
                cloned.BrushInfo = (IBrushInfo)brushInfo.Clone(newOwner, brushDependencyProperty);
            }
            return cloned;
        }

		/// <summary>
		/// Sets the properties changed value to true.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected override void SetAllPropertiesChanged()
        {
            // Marks every font part as changed so that the next Apply or Clone copies all of them,
            // not just the ones the user edited.
            this.isFontFamilyChanged = this.isItalicChanged = this.isBoldChanged = true;
            this.isUnderlineChanged = this.isFontSizeChanged = true;
            // The brush keeps its own flags, so it has to be marked as well, or the fill would be
            // left out.
            this.brushInfo.SetAllPropertiesChanged();
        }

        /// <summary>
        /// Clears the list of properties that were set, if the call to Apply failed for some reason.
        /// </summary>
        protected override void Clear()
        {
            // Only the brush state is cleared; the font change flags stay as they are.
            brushInfo.Clear();
        }

        /// <summary>
        /// Writes back only the parts that were changed. Each property is set by name through
        /// reflection, so a property the object lacks is skipped without error.
        /// </summary>
        protected override void Apply()
        {
            if (isFontFamilyChanged)
                SetDependencyProperty<FontFamily>("FontFamily", Font);

            if (isFontSizeChanged)
            {
                // Same rule as in Clone: a FontSize with a dynamics binding is left alone.
                if (!HasDynamicsBinding(@"FontSize", this.DependencyObject))
                {
                    SetDependencyProperty<double>("FontSize", FontSize);
                }
            }
            if (isBoldChanged)
            {
                // Bold maps to one of two fixed weights, so a weight read in as SemiBold is
                // written back as Bold, and Light is written back as Normal.
                if (Bold)
                    SetDependencyProperty<FontWeight>("FontWeight", FontWeights.Bold);
                else
                    SetDependencyProperty<FontWeight>("FontWeight", FontWeights.Normal);
            }
            if (isItalicChanged)
            {
                if (Italic)
                    SetDependencyProperty<FontStyle>("FontStyle", FontStyles.Italic);
                else
                    SetDependencyProperty<FontStyle>("FontStyle", FontStyles.Normal);
            }

            // Underline is written only when the object exposes a TextDecorations property of type
            // TextDecorationCollection.
            if (IsUnderlineAvailable)
            {
                if (isUnderlineChanged)
                {
                    if (Underline)
                        SetDependencyProperty<TextDecorationCollection>("TextDecorations", TextDecorations.Underline);
                    else
                        SetDependencyProperty<TextDecorationCollection>("TextDecorations", null);
                }
            }

            // The brush is applied last, after all font properties.
            this.brushInfo.Apply();
        }
        #endregion

        /// <summary>
        /// Initializes the FontInfo
        /// </summary>
        /// 
        /// <param name="dependencyObject">
        /// Dependency object for which the instance is being created
        /// </param>
        /// <param name="brushDependencyProperty">
        /// DependencyProperty of the DependencyObject that is of type Brush
        /// </param>
        private void InitFontInfo(DependencyObject dependencyObject, DependencyProperty brushDependencyProperty)
		{
            this.font = GetDependencyPropertyValue<FontFamily>(FontInfo.FontFamilyPropertyName);
            // Any weight heavier than Normal counts as bold. For example, SemiBold (600) is above
            // Normal (400), so it is read as bold.
            this.bold = GetDependencyPropertyValue<FontWeight>(FontInfo.FontWeightPropertyName) > FontWeights.Normal;
            // Checks for a public TextDecorations property of exactly this type on the concrete
            // object; this decides whether underline is read in and written back.
            this.isUnderlineAvailable = dependencyObject.GetType().GetProperty(FontInfo.TextDecorationsPropertyName, typeof(TextDecorationCollection)) != null;
            this.fontSize = GetDependencyPropertyValue<double>(FontInfo.FontSizePropertyName);
            // Only Italic counts; Oblique is read as not italic.
            this.italic = GetDependencyPropertyValue<FontStyle>(FontInfo.FontStylePropertyName) == FontStyles.Italic;
            // Initializes brush info
            this.brushInfo = new BrushInfo(dependencyObject,brushDependencyProperty);
            if (this.isUnderlineAvailable)
            {
                this.underline = false;
                TextDecorationCollection textDecorations = GetDependencyPropertyValue<TextDecorationCollection>(FontInfo.TextDecorationsPropertyName);

                if (textDecorations != null && textDecorations.Count > 0)
                {
                    // Only the first decoration is checked, so a collection that begins with a
                    // strikethrough reads as not underlined even if an underline comes later.
                    this.underline = (textDecorations[0].Location == TextDecorationLocation.Underline);
                }
            }
        }

        /// <summary>
        /// Gets the value of the dependency property.
        /// </summary>
        /// 
        /// <typeparam name="T"> Type of the dependency property to get </typeparam>
        /// 
        /// <param name="dependencyPropertyName"> 
        /// Name of the dependency property to retrieve value of.
        /// </param>
        /// 
        /// <returns>
        /// Value of the dependency property.
        /// </returns>
        private T GetDependencyPropertyValue<T>(string dependencyPropertyName)
        {
            // The lookup needs both the name and the exact property type. When no public property
            // matches, default(T) is returned, so a missing FontSize reads as 0 and a missing
            // FontFamily as null.
            PropertyInfo dependencyPropertyInfo = this.DependencyObject.GetType().GetProperty(dependencyPropertyName, typeof(T));
            if (dependencyPropertyInfo != null)
            {
                return (T)dependencyPropertyInfo.GetValue(this.DependencyObject, null);
            }
            return default(T);
        }

        /// <summary>
        /// Set the value of the dependency property.
        /// </summary>
        /// 
        /// <typeparam name="T"> Type of the dependency property to set </typeparam>
        /// 
        /// <param name="dependencyPropertyName"> 
        /// Name of the dependency property to set value of.
        /// </param>
        /// <param name="value">
        /// value to be set to the dependency property
        /// </param>
        private void SetDependencyProperty<T>(string dependencyPropertyName, T value)
        {
            // A property that is missing or of another type is silently skipped.
            PropertyInfo dependencyPropertyInfo = this.DependencyObject.GetType().GetProperty(dependencyPropertyName, typeof(T));
            if (dependencyPropertyInfo != null)
            {
                dependencyPropertyInfo.SetValue(this.DependencyObject, value, null);
            }
        }

        #endregion Overrides of AppearanceInfo

        #region Implementation of IFontInfo

        #region IFontInfo Properties

        /// <summary>
        /// Gets a value that indicates whether the underline property is available or not.
        /// </summary>
        bool IFontInfo.IsUnderlineSupported
		{
			get
			{
                return this.IsUnderlineAvailable;
			}
		}
        
        /// <summary>
        /// Gets or sets the currently selected font
        /// </summary>
        FontFamily IFontManagerInfo.Font
        {
            
            get
            {
                return Font;
            }
            set
            {
                Font = value;
            }
            
        }
        /// <summary>
        /// Gets or sets a value that indicates if the font is Bold
        /// </summary>
        bool IFontManagerInfo.Bold
        {
            get
            {
                return Bold;
            }
            set
            {
                Bold = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the font is italic
        /// </summary>
        bool IFontManagerInfo.Italic
        {
            get
            {
                return Italic;
            }
            set
            {
                Italic = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the font is underlined
        /// </summary>
        bool IFontManagerInfo.Underline
        {
            get
            {
                return Underline;
            }
            set
            {
                Underline = value;
            }
        }

        /// <summary>
        /// Gets or sets the Brush object encapsulating brush info
        /// </summary>
        IBrushInfo IFontInfo.BrushInfo
        {
            get
            {
                return BrushInfo;
            }
            set
            {
                BrushInfo = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Font family is changed or not.
        /// </summary>
        bool IFontInfo.IsFontFamilyChanged
        {
            get
            {
                return IsFontFamilyChanged;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Bold is changed or not.
        /// </summary>
        bool IFontInfo.IsBoldChanged
        {
            get
            {
                return IsBoldChanged;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Italic is changed or not.
        /// </summary>
        bool IFontInfo.IsItalicChanged
        {
            get
            {
                return IsItalicChanged;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Underline is changed or not.
        /// </summary>
        bool IFontInfo.IsUnderlineChanged
        {
            get
            {
                return IsUnderlineChanged;

            }
        }

        /// <summary>
        /// Gets a value indicating whether the font size is changed or not.
        /// </summary>
        bool IFontInfo.IsFontSizeChanged
        {
            get
            {
                return IsFontSizeChanged;
            }
        }

        /// <summary>
        /// Gets or sets font size.
        /// </summary>
        double IFontManagerInfo.FontSize
        {
            get 
            {
                return FontSize;
            }
            set
            {
                FontSize = value;
            }
        }
        #endregion

        #endregion
    }

	#endregion
}
