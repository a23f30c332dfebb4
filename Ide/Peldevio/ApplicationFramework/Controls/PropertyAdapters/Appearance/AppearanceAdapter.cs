/*
 * Maps a WPF element's appearance (fill, button background, stroke, effects, single effect and
 * font) onto info objects that an editor can read and assign. For each kind a default
 * dependency-property name is resolved: an attribute on the element wins, then the element's base
 * type decides, else string.Empty. The fill, stroke and font-color names are then cached per
 * adapter. GetInfo and CreateInfo turn a name into a DependencyProperty and choose the info class
 * by the exact interface type T, returning null for elements or targets a kind excludes.
 * Assignments are handed to ApplyInfo, and the explicit IAppearanceAdapter members forward to
 * protected virtual members that subclasses can override.
 */
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Windows.Media;
    using log4net;
    using Core.Controls.Api.Attributes;
    using Peldevio.ApplicationFramework.Attributes;
    using Core.Controls.Api.Designer;
    using Core.Api.ProjectTarget;
    using Peldevio.ApplicationFramework.Controls.Alarm;
    using Peldevio.ApplicationFramework.Controls.AuditTrail;
    using Peldevio.ApplicationFramework.Controls.ActionMenu;
    using Peldevio.ApplicationFramework.Controls.DatabaseViewer;
    using Peldevio.ApplicationFramework.Controls.TouchListBox;
    using Peldevio.ApplicationFramework.Controls.RollerPanel;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Interfaces;
    using Peldevio.ApplicationFramework.Controls.WebBrowser;

    /// <summary>
    ///  Adapter that handles the appearance related properties. Font, Fill, Stroke and Effects are the primary virtual
    ///  properties that must be implemented when inheriting from this adapter. 
    /// </summary>
    public partial class AppearanceAdapter : IAppearanceAdapter
    {
        #region Private members

        /// <summary>
        /// Logger used to log information for this class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "Used in Partial UserControlAppearanceAdapter.cs")]
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType?.ToString());

        /// <summary>
        /// Steps used by the font-size commands. They must stay sorted ascending:
        /// TryGetIncreasedFontSize returns the first entry above the current size, and
        /// TryGetDecreasedFontSize scans from the end for the first entry below it. The last entry,
        /// 72, is also the cap that LimitToMaximumFontSize applies.
        /// </summary>
        private static readonly double[] fontSizes = new double[] {
            2,
            4,
            6,
            8,
            9,
            10,
            10.67,
            12,
            13.33,
            14.67,
            16,
            18,
            21.33,
            24,
            26.67,
            28,
            36,
            42.67,
            48,
            54,
            72
        };

        private const string previewOpacityMaskPropertyName = "OpacityMask";
        /// <summary>
        /// DefaultButtonBackgroundFillInfo reads and writes under this name.
        /// IAppearanceAdapter.DefaultButtonBackgroundPropertyName returns the same text as a
        /// literal, so the two must be changed together.
        /// </summary>
        private const string buttonBackgroundPropertyName = "ButtonBackground";

        /// <summary>
        /// Created once per adapter and never replaced. RevertAppearance and CommitAppearance use
        /// this field directly, so an override of PreviewPropertyStorage does not change which
        /// entries they process.
        /// </summary>
        private readonly IPropertyStorage previewPropertyStorage = new PropertyStorage();
        /// <summary>
        /// Caches for the default names, where null means not yet resolved. A resolved string.Empty
        /// is not null, so an element with no default property of a kind is also looked up only
        /// once.
        /// </summary>
        private string defaultFillPropertyName;
        private string defaultStrokePropertyName;
        private string defaultFontColorPropertyName;
        /// <summary>
        /// Resolved only when IsBlacklistedProperty or IsFillInfoProperty reads Value, so
        /// constructing an adapter does not touch the service.
        /// </summary>
        private readonly ILazy<IObjectPropertyService> objectPropertyService;
        private readonly FrameworkElement adaptedObject;

        #endregion //Private members

        #region Construction
        /// <summary>
        /// Construct new instance of AppearanceAdapter.
        /// </summary>
        /// <param name="adaptedObject">Adapted object</param>
        public AppearanceAdapter(FrameworkElement adaptedObject) : this(adaptedObject, ServiceContainerCF.GetServiceLazy<IObjectPropertyService>())
        {
        }

        /// <summary>
        /// Construct new instance of AppearanceAdapter.
        /// </summary>
        /// <param name="adaptedObject">Adapted shape object</param>
        /// <param name="objectPropertyService">Object property service</param>
        public AppearanceAdapter(FrameworkElement adaptedObject, ILazy<IObjectPropertyService> objectPropertyService)
        {
            // The element is fixed for the life of the adapter, which is what makes caching the
            // resolved default names valid.
            this.adaptedObject = adaptedObject;
            this.objectPropertyService = objectPropertyService;
        }
        #endregion //Construction

        #region Properties
        /// <summary>
        /// Name of default fill property.
        /// </summary>
        protected virtual string DefaultFillPropertyName
        {
            get
            {
                if (this.defaultFillPropertyName == null)
                {
                    // Resolved on first read and reused afterwards. This calls the private lookup,
                    // so unlike stroke and font color a subclass cannot change how the fill name
                    // is found except by overriding this property.
                    this.defaultFillPropertyName = GetDefaultFillPropertyName(this.AdaptedObject);
                }

                return this.defaultFillPropertyName;
            }
        }

        /// <summary>
        /// Name of default stroke property.
        /// </summary>
        protected virtual string DefaultStrokePropertyName
        {
            get
            {
                if (this.defaultStrokePropertyName == null)
                {
                    // Calls the virtual GetDefaultStrokePropertyName, so a subclass override
                    // decides the cached value.
                    this.defaultStrokePropertyName = GetDefaultStrokePropertyName(this.AdaptedObject);
                }

                return this.defaultStrokePropertyName;
            }
        }

        /// <summary>
        /// Name of default font/text color property.
        /// </summary>
        protected virtual string DefaultFontColorPropertyName
        {
            get
            {
                if (this.defaultFontColorPropertyName == null)
                {
                    this.defaultFontColorPropertyName = GetDefaultFontColorPropertyName(this.AdaptedObject);
                }

                return this.defaultFontColorPropertyName;
            }
        }

        /// <summary>
        /// Name of default effect property.
        /// </summary>
        protected virtual string DefaultEffectsPropertyName
        {
            get
            {
                // Unlike fill, stroke and font color, this name is not cached, and the attribute
                // lookup runs again on every read.
                return GetDefaultEffectsPropertyName(this.AdaptedObject);
            }
        }

        /// <summary>
        /// Name of default effect property.
        /// </summary>
        protected virtual string DefaultEffectPropertyName
        {
            get
            {
                // Also recomputed on every read; the result depends only on whether the element is
                // a UIElement.
                return GetDefaultEffectPropertyName(this.AdaptedObject);
            }
        }

        /// <summary>
        /// Property storage used to store modified appearance properties in preview mode.
        /// </summary>
        protected virtual IPropertyStorage PreviewPropertyStorage
        {
            get
            {
                return this.previewPropertyStorage;
            }
        }

        /// <summary>
        /// Gets the object that this adapter instance is adapting.
        /// </summary>
        protected virtual FrameworkElement AdaptedObject
        {
            get
            {
                return this.adaptedObject;
            }
        }

        /// <summary>
        /// The font sizes used when increasing or decreasing the font size by a fixed value.
        /// </summary>
        public static double[] DefaultFontSizes
        {
            get
            {
                // Returns the shared static array itself. A caller that writes into it changes the
                // steps used by every adapter, including the cap in LimitToMaximumFontSize.
                return fontSizes;
            }
        }

        private bool isCfTarget
        {
            get
            {
                // The target is queried on each read rather than cached, so a change of the
                // current target takes effect at once. A missing service or a missing current
                // target both give false through the null-conditional check.
                var targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
                if (targetService?.CurrentTarget != null && targetService.CurrentTarget.Id == Core.Api.Platform.TargetPlatform.CF)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion //Properties

        #region Protected/Private methods

        #region Fill Property
        /// <summary>
        /// Resolution order: a FillPropertyAttribute on the element wins, then a Shape gives
        /// "Fill", a Control gives "Background", and otherwise the first public property typed
        /// exactly as Brush is used. For example, a Rectangle without the attribute resolves to
        /// "Fill", while a Border, being neither Shape nor Control, falls through to the Brush
        /// scan. When nothing matches, string.Empty is returned, which GetInfo treats as having no
        /// info.
        /// </summary>
        private string GetDefaultFillPropertyName(object adaptedObject)
        {
            // TypeDescriptor reads attributes for the instance. The as-cast leaves null when the
            // collection has no usable attribute of that type, and the type checks then decide.
            FillPropertyAttribute fillPropertyAttribute = TypeDescriptor.GetAttributes(adaptedObject)[typeof(FillPropertyAttribute)] as FillPropertyAttribute;
            if (fillPropertyAttribute != null)
            {
                return fillPropertyAttribute.DefaultProperty;
            }

            if (adaptedObject is System.Windows.Shapes.Shape)
            {
                return "Fill";
            }

            if (adaptedObject is System.Windows.Controls.Control)
            {
                return "Background";
            }

            // Only elements that are neither a Shape nor a Control, and that carry no attribute,
            // get this far.
            string[] brushPropertyNames = GetBrushPropertyNames(adaptedObject);
            if (brushPropertyNames.Length > 0)
            {
                return brushPropertyNames[0];
            }

            return string.Empty;
        }

        /// <summary>
        /// Matches on exact type equality, so a property declared as a Brush subclass such as
        /// SolidColorBrush is not listed. IsFillInfoProperty, by contrast, accepts subclasses.
        /// </summary>
        private string[] GetBrushPropertyNames(object adaptedObject)
        {
            List<string> propertyNames = new List<string>();

            PropertyInfo[] properties = adaptedObject.GetType().GetProperties();
            if (properties != null)
            {
                for (int propertyIndex = 0; propertyIndex < properties.Length; propertyIndex++)
                {
                    if (properties[propertyIndex].PropertyType == typeof(Brush))
                    {
                        propertyNames.Add(properties[propertyIndex].Name);
                    }
                }
            }

            return propertyNames.ToArray();
        }
        #endregion //Fill Property

        #region Stroke Property
        /// <summary>
        /// Uses the same order as the fill lookup but has no Brush scan: the attribute first, then
        /// "Stroke" for shapes and "BorderBrush" for controls, else string.Empty. Because it is
        /// virtual, DefaultStrokePropertyName and GetDefaultPropertyName both follow an override.
        /// </summary>
        protected virtual string GetDefaultStrokePropertyName(object adaptedObject)
        {
            StrokePropertyAttribute strokePropertyAttribute = TypeDescriptor.GetAttributes(adaptedObject)[typeof(StrokePropertyAttribute)] as StrokePropertyAttribute;
            if (strokePropertyAttribute != null)
            {
                return strokePropertyAttribute.DefaultProperty;
            }

            if (adaptedObject is System.Windows.Shapes.Shape)
            {
                return "Stroke";
            }

            if (adaptedObject is System.Windows.Controls.Control)
            {
                return "BorderBrush";
            }

            return string.Empty;
        }
        #endregion //Stroke Property

        #region Effects Property
        /// <summary>
        /// Only an EffectsPropertyAttribute can supply this name. For elements without it, the
        /// default effects info is null, because GetInfo stops at the empty name.
        /// </summary>
        protected virtual string GetDefaultEffectsPropertyName(object adaptedObject)
        {
            EffectsPropertyAttribute effectsPropertyAttribute = TypeDescriptor.GetAttributes(adaptedObject)[typeof(EffectsPropertyAttribute)] as EffectsPropertyAttribute;
            if (effectsPropertyAttribute != null)
            {
                return effectsPropertyAttribute.DefaultProperty;
            }

            return string.Empty;
        }
        #endregion //Effects Property

        #region Effect Property
        /// <summary>
        /// Every UIElement has the Effect dependency property, so the name depends only on the
        /// element's type and not on attributes.
        /// </summary>
        protected virtual string GetDefaultEffectPropertyName(object adaptedObject)
        {
            if (adaptedObject is UIElement)
            {
                return "Effect";
            }

            return string.Empty;
        }
        #endregion //Effect Property

        #region Default Property
        /// <summary>
        /// Gets the name of the default dependency property that contains the specified appearance type.
        /// </summary>
        /// <typeparam name="T">The appearance type to get the default dependency property for</typeparam>
        /// <returns>The default dependency property's name, otherwise string.Empty.</returns>
        protected virtual string GetDefaultPropertyName<T>() where T : IAppearanceInfo
        {
            return this.GetDefaultPropertyName<T>(this.AdaptedObject);
        }

        /// <summary>
        /// Gets the name of the default dependency property that contains the specified appearance type.
        /// </summary>
        /// <typeparam name="T">The appearance type to get the default dependency property for</typeparam>
        /// <param name="adaptedObject">The object that appearance is being edited for</param>
        /// <returns>The default dependency property's name, otherwise string.Empty.</returns>
        protected virtual string GetDefaultPropertyName<T>(object adaptedObject) where T : IAppearanceInfo
        {
            // The choice is made by exact type identity of T, and only the five interfaces below
            // are recognised. IButtonBackgroundFillInfo is not among them, so
            // GetDefaultInfo<IButtonBackgroundFillInfo>() gets string.Empty and then a null info.
            // The button background is reached through DefaultButtonBackgroundFillInfo instead.
            if (typeof(T) == typeof(IFillInfo))
            {
                // Calls the lookups directly with the given object instead of the cached
                // properties. Nothing is cached on this path, and an object other than
                // AdaptedObject can be queried.
                return GetDefaultFillPropertyName(adaptedObject);
            }
                
            if (typeof(T) == typeof(IStrokeInfo))
            {
                return GetDefaultStrokePropertyName(adaptedObject);
            }
                
            if (typeof(T) == typeof(IEffectsInfo))
            {
                return GetDefaultEffectsPropertyName(adaptedObject);
            }

            if (typeof(T) == typeof(IEffectInfo))
            {
                return GetDefaultEffectPropertyName(adaptedObject);
            }

            if (typeof(T) == typeof(IFontInfo))
            {
                // Fonts are keyed by their color property. For a Control or TextBlock without a
                // FontPropertyAttribute, this is "Foreground".
                return GetDefaultFontColorPropertyName(adaptedObject);
            }
            return string.Empty;
        }
        #endregion //Default Property

        #region Font / Color Property
        protected virtual string GetDefaultFontColorPropertyName(object adaptedObject)
        {
            FontPropertyAttribute fontPropertyAttribute = TypeDescriptor.GetAttributes(adaptedObject)[typeof(FontPropertyAttribute)] as FontPropertyAttribute;
            if (fontPropertyAttribute != null)
            {
                return fontPropertyAttribute.DefaultProperty;
            }

            // TextBlock needs its own check because it does not derive from Control.
            if ((adaptedObject is System.Windows.Controls.Control) || (adaptedObject is System.Windows.Controls.TextBlock))
            {
                return "Foreground";
            }

            return string.Empty;
        }
        #endregion //Font / Color Property
        #endregion //Protected/Private methods

        #region Protected/Public methods

        #region Fill Property

        /// <summary>
        /// List of the fill properties available.
        /// </summary>
        protected virtual List<IFillInfo> FillInfoList
        {
            get
            {
                // Builds a new list and new info objects on every read, so repeated reads never
                // share instances.
                return GetFillInfoList();
            }
        }

        /// <summary>
        /// Default fill property info.
        /// </summary>
        protected virtual IFillInfo DefaultFillInfo
        {
            get
            {
                // Wraps the cached default fill name. The result is null when the element has no
                // fill name or when CreateFillInfo excludes the element.
                return GetFillInfo(DefaultFillPropertyName);
            }
            set
            {
                // Assignments go through the virtual ApplyFillInfo, so an override of that method
                // also governs this setter.
                ApplyFillInfo(DefaultFillPropertyName, value);
            }
        }

        /// <summary>
        /// Gets Fill info by its name.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <returns>Fill info</returns>
        protected virtual IFillInfo GetFillInfo(string propertyName)
        {
            return GetInfo<IFillInfo>(propertyName);
        }

        /// <summary>
        /// Apply Fill info.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="modifiedFillInfo">Modified fill property info</param>
        protected virtual void ApplyFillInfo(string propertyName, IFillInfo modifiedFillInfo)
        {
            ApplyInfo(propertyName, modifiedFillInfo);
        }
        #endregion //Fill Property

        #region ButtonBackground Property

        /// <summary>
        /// The default button background fill property info.
        /// </summary>
        protected virtual IButtonBackgroundFillInfo DefaultButtonBackgroundFillInfo
        {
            get
            {
                // Uses the fixed ButtonBackground name instead of an attribute lookup. CreateInfo
                // returns null when the element has no dependency property of that name, and
                // CreateButtonBackgroundFillInfo adds further exclusions.
                return GetButtonBackgroundFillInfo(buttonBackgroundPropertyName);
            }
            set
            {
                // The getter and the setter both use the ButtonBackground property name.
                ApplyButtonBackgroundFillInfo(buttonBackgroundPropertyName, value);
            }
        }

        /// <summary>
        /// Retrieve the button background fill information.
        /// </summary>
        /// <param name="propertyName">The name of property which defines a button background fill.</param>
        /// <returns>Instance of IButtonBackgroundFillInfo, null if appearance property is not button background appearance.</returns>
        protected virtual IButtonBackgroundFillInfo GetButtonBackgroundFillInfo(string propertyName)
        {
            return GetInfo<IButtonBackgroundFillInfo>(propertyName);
        }

        /// <summary>
        /// Apply the button background fill information.
        /// </summary>
        /// <param name="propertyName">The name of edited property which defines a button background fill.</param>
        /// <param name="modifiedFillInfo">The button background fill information of modified.</param>
        protected virtual void ApplyButtonBackgroundFillInfo(string propertyName, IButtonBackgroundFillInfo modifiedFillInfo)
        {
            ApplyInfo(propertyName, modifiedFillInfo);
        }

        #endregion //ButtonBackground Property

        #region Stroke Property

        /// <summary>
        /// Default stroke property info.
        /// </summary>
        protected virtual IStrokeInfo DefaultStrokeInfo
        {
            get
            {
                return GetStrokeInfo(DefaultStrokePropertyName);
            }
            set
            {
                ApplyStrokeInfo(DefaultStrokePropertyName, value);
            }
        }

        /// <summary>
        /// Gets Stroke info by its name.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <returns>Stroke info</returns>
        protected virtual IStrokeInfo GetStrokeInfo(string propertyName)
        {
            return GetInfo<IStrokeInfo>(propertyName);
        }

        /// <summary>
        /// Apply Stroke info.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="modifiedStrokeInfo">Modified stroke property info</param>
        protected virtual void ApplyStrokeInfo(string propertyName, IStrokeInfo modifiedStrokeInfo)
        {
            ApplyInfo(propertyName, modifiedStrokeInfo);
        }
        #endregion //Stroke Property

        #region Effects Property

        /// <summary>
        /// Default effects property info.
        /// </summary>
        protected virtual IEffectsInfo DefaultEffectsInfo
        {
            get
            {
                // An element without an EffectsPropertyAttribute gives string.Empty here, which
                // GetInfo turns into null without touching the element.
                return GetEffectsInfo(DefaultEffectsPropertyName);
            }
            set
            {
                ApplyEffectsInfo(DefaultEffectsPropertyName, value);
            }
        }

        /// <summary>
        /// Gets Effects info by its name.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <returns>Effects info</returns>
        protected virtual IEffectsInfo GetEffectsInfo(string propertyName)
        {
            return GetInfo<IEffectsInfo>(propertyName);
        }

        /// <summary>
        /// Apply Effects info.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="modifiedEffectsInfo">Modified effects property info</param>
        protected virtual void ApplyEffectsInfo(string propertyName, IEffectsInfo modifiedEffectsInfo)
        {
            ApplyInfo(propertyName, modifiedEffectsInfo);
        }
        #endregion //Effects Property

        #region Effect Property
        /// <summary>
        /// Default effect property info.
        /// </summary>
        protected virtual IEffectInfo DefaultEffectInfo
        {
            get
            {
                return GetEffectInfo(DefaultEffectPropertyName);
            }
            set
            {
                this.ApplyEffectInfo(DefaultEffectPropertyName, value);
            }
        }
        /// <summary>
        /// Gets Effect info by its name.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <returns>Effect info</returns>
        protected virtual IEffectInfo GetEffectInfo(string propertyName)
        {
            return this.GetInfo<IEffectInfo>(propertyName);
        }

        /// <summary>
        /// Apply Effect info.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="modifiedEffectInfo">Modified effect property info</param>
        protected virtual void ApplyEffectInfo(string propertyName, IEffectInfo modifiedEffectInfo)
        {
            this.ApplyInfo(propertyName, modifiedEffectInfo);
        }
        #endregion //Effect Property

        #region Font / Color Property

        /// <summary>
        /// Default font property info.
        /// </summary>
        protected virtual IFontInfo DefaultFontInfo
        {
            get
            {
                // Goes through the parameterless GetFontInfo, which always uses the default font
                // color property name.
                return GetFontInfo();
            }
            set
            {
                ApplyFontInfo(value);
            }
        }

        /// <summary>
        /// Gets Font info.
        /// </summary>
        /// <returns>Font info</returns>
        protected virtual IFontInfo GetFontInfo()
        {
            // The property that holds the font color identifies the whole font info, for example
            // "Foreground" on a Control.
            return GetInfo<IFontInfo>(DefaultFontColorPropertyName);
        }

        /// <summary>
        /// Gets Font info by its name.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <returns>Font info</returns>
        protected virtual IFontInfo GetFontInfo(string propertyName)
        {
            return GetInfo<IFontInfo>(propertyName);
        }

        /// <summary>
        /// Apply Font info.
        /// </summary>
        /// <param name="modifiedFontInfo">Modified font property info</param>
        protected virtual void ApplyFontInfo(IFontInfo modifiedFontInfo)
        {
            // Always targets the default font color property, even if the info was obtained
            // through GetFontInfo with another name.
            ApplyInfo(DefaultFontColorPropertyName, modifiedFontInfo);
        }

        /// <summary>
        /// Gets the smallest default font size that is larger than the current font size.
        /// </summary>
        /// <param name="currentFontSize">Current font size</param>
        /// <param name="fontSize">The larger font size, if any</param>
        /// <returns>True if a larger font size was found, otherwise false.</returns>
        public static bool TryGetIncreasedFontSize(double currentFontSize, out double fontSize)
        {
            // Set to 0 first because an out parameter must be assigned on every path, including
            // the false return.
            fontSize = 0;
            for (int fontSizeIndex = 0; fontSizeIndex < DefaultFontSizes.Length; fontSizeIndex++)
            {
                double defaultFontSize = DefaultFontSizes[fontSizeIndex];
                // The strict greater-than skips an entry equal to the current size. For example,
                // 11 gives 12, 12 gives 13.33, and any size of 72 or more finds nothing and
                // returns false.
                if (defaultFontSize > currentFontSize)
                {
                    fontSize = defaultFontSize;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Increases the font size to the next default font size.
        /// </summary>
        protected virtual void IncreaseFontSize()
        {
            IFontInfo fontInfo = GetFontInfo();
            // GetFontInfo yields null when the element has no font color property, and the command
            // then does nothing.
            if (fontInfo == null)
            {
                return;
            }

            double fontSize;
            if (!TryGetIncreasedFontSize(fontInfo.FontSize, out fontSize))
            {
                // With no larger step the size is at least 72. LimitToMaximumFontSize then pulls a
                // larger size down to 72 and leaves exactly 72 unchanged; for example, 80 becomes
                // 72.
                LimitToMaximumFontSize(fontInfo);
                return;
            }

            fontInfo.FontSize = fontSize;
            // Apply runs after FontSize is set, in the same order used by LimitToMaximumFontSize.
            fontInfo.Apply();
        }

        /// <summary>
        /// Gets the largest default font size that is smaller than the current font size.
        /// </summary>
        /// <param name="currentFontSize">Current font size</param>
        /// <param name="fontSize">The smaller font size, if any</param>
        /// <returns>True if a smaller font size was found, otherwise false.</returns>
        public static bool TryGetDecreasedFontSize(double currentFontSize, out double fontSize)
        {
            fontSize = 0;
            for (int fontSizeIndex = DefaultFontSizes.Length - 1; fontSizeIndex >= 0; fontSizeIndex--)
            {
                double defaultFontSize = DefaultFontSizes[fontSizeIndex];
                // Walking from the largest entry down makes the first match the largest step below
                // the current size. For example, 11 gives 10.67, 10.67 gives 10, and any size of 2
                // or less returns false.
                if (defaultFontSize < currentFontSize)
                {
                    fontSize = defaultFontSize;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Decreases the font size to the previous default font size.
        /// </summary>
        protected virtual void DecreaseFontSize()
        {
            IFontInfo fontInfo = GetFontInfo();
            if (fontInfo == null)
            {
                return;
            }

            double fontSize;
            if (!TryGetDecreasedFontSize(fontInfo.FontSize, out fontSize))
            {
                // This branch is reached only for sizes of 2 or less. At those sizes
                // LimitToMaximumFontSize finds nothing above 72 and changes nothing. A size above
                // 72 never reaches here, because 72 is then returned as the step.
                LimitToMaximumFontSize(fontInfo);
                return;
            }

            fontInfo.FontSize = fontSize;
            fontInfo.Apply();
        }

        private void LimitToMaximumFontSize(IFontInfo fontInfo)
        {
            // The cap is the last array entry, so it relies on the ascending order. Apply runs
            // only when the size actually changes.
            double maximumFontSize = DefaultFontSizes[DefaultFontSizes.Length - 1];
            if (fontInfo.FontSize > maximumFontSize)
            {
                fontInfo.FontSize = maximumFontSize;
                fontInfo.Apply();
            }
        }
        #endregion //Font / Color Property

        /// <summary>
        /// The default object's appearance property info.
        /// </summary>
        /// <typeparam name="T">The appearance type.</typeparam>
        protected virtual T GetDefaultInfo<T>() where T : IAppearanceInfo
        {
            var propertyName = GetDefaultPropertyName<T>();
            // Combines the default-name lookup for T with GetInfo. For a T that
            // GetDefaultPropertyName does not recognise, the name is empty and the result is
            // default(T), which is null for these interface types.
            return GetInfo<T>(propertyName);
        }

        /// <summary>
        /// Apply the specified appearance property to  default proeprty.
        /// </summary>
        /// <typeparam name="T">The type of appearance to be applied.</typeparam>
        /// <param name="modifiedInfo">The modified property info.</param>
        protected virtual void ApplyDefaultInfo<T>(T modifiedInfo) where T : IAppearanceInfo
        {
            var propertyName = GetDefaultPropertyName<T>();
            // The name resolves the same way as in GetDefaultInfo, so an info read there and
            // applied here targets the same property. An unrecognised T passes string.Empty on to
            // ApplyInfo.
            ApplyInfo(propertyName, modifiedInfo);
        }

        /// <summary>
        /// Gets property info by name.
        /// </summary>
        /// <typeparam name="T">Appearance info type</typeparam>
        /// <param name="propertyName">Property name</param>
        /// <returns>Property info</returns>
        protected virtual T GetInfo<T>(string propertyName) where T : IAppearanceInfo
        {
            // A null or empty name short-circuits to default(T) before any reflection. This is how
            // an element with no default property of a kind reports having none.
            if (string.IsNullOrEmpty(propertyName))
            {
                return default(T);
            }

            // Always passes AdaptedObject, so GetInfo cannot target another element; CreateInfo
            // takes the object explicitly for callers that need that.
            return CreateInfo<T>(propertyName, this.AdaptedObject);
        }

        /// <summary>
        /// Create property info by name and AdaptedObject.
        /// </summary>
        /// <typeparam name="T">Appearance info type</typeparam>
        /// <param name="propertyName">Property name</param>
        /// <param name="adaptedObject">Adapted object</param>
        /// <returns>Property info</returns>
        protected virtual T CreateInfo<T>(string propertyName, object adaptedObject) where T : IAppearanceInfo
        {
            // The same check is repeated because CreateInfo is protected virtual and can be called
            // directly.
            if (string.IsNullOrEmpty(propertyName))
            {
                return default(T);
            }

            // Only DependencyObjects carry dependency properties, so any other object, or null,
            // yields default(T).
            DependencyObject adaptedDependencyObject = adaptedObject as DependencyObject;
            if (adaptedDependencyObject == null)
            {
                return default(T);
            }

            // Plain CLR properties resolve to null here. A name therefore produces an info only
            // when it is backed by a dependency property.
            DependencyProperty dependencyProperty = GetDependencyProperty(propertyName, adaptedDependencyObject);
            if (dependencyProperty == null)
            {
                return default(T);
            }

            T result = default(T);
            // These are independent ifs rather than else-ifs, but typeof(T) equals at most one of
            // the interfaces, so at most one branch assigns. Each cast goes through object because
            // an interface-typed value cannot be cast directly to a type parameter. A T that
            // matches none of them, such as a concrete info class, returns default(T).
            if (typeof(T) == typeof(IFillInfo))
            {
                result = (T)(object)CreateFillInfo(adaptedDependencyObject, dependencyProperty);
            }

            if (typeof(T) == typeof(IButtonBackgroundFillInfo))
            {
                result = (T)(object)CreateButtonBackgroundFillInfo(adaptedDependencyObject, dependencyProperty);
            }
                
            if (typeof(T) == typeof(IStrokeInfo))
            {
                result = (T)(object)CreateStrokeInfo(adaptedDependencyObject, dependencyProperty);
            }
                
            if (typeof(T) == typeof(IEffectsInfo))
            {
                result = (T)(object)CreateEffectsInfo(adaptedDependencyObject, dependencyProperty);
            }

            if (typeof(T) == typeof(IEffectInfo))
            {
                result = (T)(object)CreateEffectInfo(adaptedDependencyObject, dependencyProperty);
            }

            if (typeof(T) == typeof(IFontInfo))
            {
                result = (T)(object)CreateFontInfo(adaptedDependencyObject, dependencyProperty);
            }
                
            return result;
        }

        #region CreateAppearanceInfo

        private IFillInfo CreateFillInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
        {
            // Exclusions are checked in order, and the first match returns null before any
            // FillInfo is built.
            if (dependencyObject is System.Windows.Shapes.Line)
            {
                return null;
            }

            if (IsUnsupportedType(dependencyObject))
            {
                return null;
            }

            if (dependencyObject is RollerPanelHostBase)
            {
                return null;
            }

            // The blacklist is consulted only in design mode. At run time a blacklisted fill
            // property still produces an info.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                if (IsBlacklistedProperty(dependencyProperty))
                {
                    return null;
                }
            }

            return new FillInfo(dependencyObject, dependencyProperty);
        }

        private bool IsBlacklistedProperty(DependencyProperty dependencyProperty)
        {
            // Looks the name up on AdaptedObject, not on the dependency object passed to the
            // caller; the two are the same object when reached through GetInfo. With ignoreCase
            // false, Find needs an exact-case match, and a name with no descriptor counts as not
            // blacklisted.
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this.AdaptedObject).Find(dependencyProperty.Name, false);
            if (descriptor != null)
            {
                // Reading Value here first resolves the lazily supplied service if it has not been
                // resolved yet.
                if (this.objectPropertyService.Value.IsBlacklisted(this.AdaptedObject.GetType(), descriptor))
                {
                    return true;
                }
            }
            return false;
        }

        private IButtonBackgroundFillInfo CreateButtonBackgroundFillInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
        {
            // Alarm and database viewers get no button background info. Every other element with a
            // ButtonBackground dependency property gets one, and no design-mode blacklist check is
            // made.
            if (dependencyObject is AlarmViewerFX)
            {
                return null;
            }

            if (dependencyObject is DatabaseViewerFX)
            {
                return null;
            }

            return new ButtonBackgroundFillInfo(dependencyObject, dependencyProperty);
        }

        private IStrokeInfo CreateStrokeInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
        {
            // Exclusions are checked in sequence, and the first match returns null. As with fill,
            // the blacklist check runs only in design mode.
            if (dependencyObject is AuditTrailViewer)
            {
                return null;
            }

            if (dependencyObject is AlarmViewerFX)
            {
                return null;
            }

            if (IsUnsupportedType(dependencyObject))
            {
                return null;
            }

            if (dependencyObject is ActionMenuHost)
            {
                return null;
            }

            if (dependencyObject is TouchListBoxHost)
            {
                return null;
            }

            if (dependencyObject is RollerPanelHostBase)
            {
                return null;
            }

            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                if (IsBlacklistedProperty(dependencyProperty))
                {
                    return null;
                }
            }

            return new StrokeInfo(dependencyObject, dependencyProperty);
        }

        private IEffectsInfo CreateEffectsInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
        {
            // On the target that isCfTarget checks, both Ellipse types and Polyline get no effects
            // info; on other targets they do.
            if (isCfTarget)
            {
                if ((dependencyObject is System.Windows.Shapes.Ellipse || dependencyObject is Peldevio.ApplicationFramework.Controls.Controls.Ellipse)
                    || (dependencyObject is System.Windows.Shapes.Polyline))
                {
                    return null;
                }
            }

            // Screens and Button get no effects info on any target.
            if (dependencyObject is IScreen)
            {
                return null;
            }

            if (dependencyObject is Button)
            {
                return null;
            }

            return new EffectsInfo(dependencyObject, dependencyProperty);
        }

        private IEffectInfo CreateEffectInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
        {
            if (isCfTarget)
            {
                // On that target the single effect is disabled for every element. The effects
                // info, by contrast, excludes only a few shape types there.
                return null;
            }

            if (dependencyObject is IScreen)
            {
                return null;
            }

            // Third-party content hosts get no effect info, whatever the target.
            if (dependencyObject is Controls.ThirdPartyControlContentHost)
            {
                return null;
            }

            return new EffectInfo(dependencyObject, dependencyProperty);
        }			 

        private IFontInfo CreateFontInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
        {
            // There are no exclusions: any DependencyObject whose font color name resolves to a
            // dependency property gets a FontInfo.
            return new FontInfo(dependencyObject, dependencyProperty);
        }
        #endregion //CreateAppearanceInfo

        /// <summary>
        /// Clear the value of dependency property which can be used for rollback.
        /// </summary>
        /// <param name="dependencyObject">DependencyObject</param>
        /// <param name="dependencyPropertyName">Name of dependency property which is need to clear the value</param>
        protected virtual void ClearAppearance(DependencyObject dependencyObject, string dependencyPropertyName)
        {
            // An unknown name, or one not backed by a dependency property, makes this a no-op.
            DependencyProperty dependencyProperty = GetDependencyProperty(dependencyPropertyName, dependencyObject);
            if (dependencyProperty == null)
            {
                return;
            }

            ClearAppearanceInternal(dependencyObject, dependencyProperty);
        }

        private void ClearAppearanceInternal(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
        {
            // ClearValue removes only the local value. The property then falls back to its style,
            // inherited or default value rather than to any specific earlier value.
            dependencyObject.ClearValue(dependencyProperty);
        }

        /// <summary>
        /// Gets dependency property by its name and adapted object.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="dependencyObject">Adapted object</param>
        /// <returns>Dependency property</returns>
        public static DependencyProperty GetDependencyProperty(string propertyName, object dependencyObject)
        {
            // Static and independent of any adapter state, so other code can resolve names against
            // any object.
            if (string.IsNullOrEmpty(propertyName))
            {
                return null;
            }

            // Gets dependency property
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(dependencyObject)[propertyName];
            // The name indexer yields null for an unknown name, and the lookup stops there.
            if (descriptor == null)
            {
                return null;
            }

            // FromProperty returns null for descriptors of ordinary CLR properties, which is how
            // non-dependency properties are filtered out. For example, "Fill" on a Rectangle
            // resolves to Shape.FillProperty.
            DependencyPropertyDescriptor dependencyDescriptor = DependencyPropertyDescriptor.FromProperty(descriptor);
            if (dependencyDescriptor == null)
            {
                return null;
            }

            return dependencyDescriptor.DependencyProperty;
        }

        /// <summary>
        /// Revert all the modified appearance to original.  
        /// Remove all stored PropertyDescriptor information in preview mode.
        /// </summary>
        protected virtual void RevertAppearance()
        {
            foreach (var item in this.previewPropertyStorage.GetProperties())
            {
                // Every stored value must implement IAppearanceInfo, because this direct cast
                // throws InvalidCastException otherwise.
                IAppearanceInfo appearanceInfo = (IAppearanceInfo)item.Value;
                
                // Apply runs first and Clear second for values flagged as inherited. After the
                // revert, such a property holds no local value and picks up inheritance again.
                appearanceInfo.Apply();

                // Clear the modified appearance info.
                if (appearanceInfo.BaseValueWasInherited)
                {
                    appearanceInfo.Clear();
                }
            }

            // Clears the property storage.
            this.previewPropertyStorage.ClearAll();
        }

        /// <summary>
        /// Commit all the modified appearance.
        /// Remove all stored PropertyDescriptor information in preview mode.
        /// </summary>
        protected virtual void CommitAppearance()
        {
            // Keeps whatever values the element currently has and only forgets the stored entries,
            // so a later RevertAppearance has nothing to replay.
            this.previewPropertyStorage.ClearAll();
        }

        /// <summary>
        /// Gets the color of the current selected gradient color of the specified fill info.
        /// </summary>
        /// <param name="fillInfo">The fill info to be applied.</param>
        /// <param name="gradientColorType">Current selected gradient color.</param>
        /// <returns>The color info of current selected gradient color.</returns>
        protected Color GetCurrentColor(IFillInfo fillInfo, GradientColorType gradientColorType)
        {
            // Any value other than Start, not only End, returns the end color.
            if (gradientColorType == GradientColorType.Start)
            {
                return fillInfo.StartGradientColor;
            }
            else
            {
                return fillInfo.EndGradientColor;
            }
        }
        #endregion //Protected/Public methods

        #region Private methods

        private List<IFillInfo> GetFillInfoList()
        {
            List<IFillInfo> fillInfoList = new List<IFillInfo>();
            // Walks every descriptor that TypeDescriptor reports for AdaptedObject and keeps those
            // that pass IsFillInfoProperty, in the order they are reported.
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(this.AdaptedObject))
            {
                if (IsFillInfoProperty(descriptor))
                {
                    IFillInfo fillInfo = GetFillInfo(descriptor.Name);
                    // GetFillInfo can still return null after the filter, for example for a
                    // non-dependency property, a Line or an excluded element, so null results are
                    // skipped.
                    if (fillInfo != null)
                    {
                        fillInfoList.Add(fillInfo);
                    }
                }
            }
            return fillInfoList;
        }

        private bool IsFillInfoProperty(PropertyDescriptor descriptor)
        {
            // IsAssignableFrom accepts Brush and any subclass, so a property typed as
            // SolidColorBrush qualifies here.
            if (!typeof(Brush).IsAssignableFrom(descriptor.PropertyType))
            {
                return false;
            }

            //Ignore "Fill", "Foreground" and "BorderBrush" properties.
            string propertyName = descriptor.Name;
            // Reading these three properties resolves and caches the default names if they were
            // not yet read. "Background" is excluded by its literal name as well, so for a Shape
            // both Fill and Background are left out. For a Control without attributes, Background,
            // BorderBrush and Foreground are all skipped.
            if (propertyName == this.DefaultFillPropertyName ||
                propertyName == this.DefaultStrokePropertyName ||
                propertyName == this.DefaultFontColorPropertyName ||
                propertyName == "Background")
            {
                return false;
            }

            // Ignore all black listed properties;
            if (this.objectPropertyService.Value.IsBlacklisted(this.AdaptedObject.GetType(), descriptor))
            {
                return false;
            }

            // A property for which the service returns no display name is left out, so only
            // properties the service names appear in the list.
            if (string.IsNullOrEmpty(this.objectPropertyService.Value.GetDisplayName(this.AdaptedObject, descriptor.Name)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shared by fill and stroke creation: these two types get neither kind of info.
        /// </summary>
        private bool IsUnsupportedType(DependencyObject dependencyObject)
        {
            if (dependencyObject is MediaPlayer)
            {
                return true;
            }

            if (dependencyObject is WebBrowserControl)
            {
                return true;
            }

            return false;
        }

        #endregion //Private methods

        #region IAppearance

        /// <summary>
        /// The explicit members forward to the protected virtual ones, so interface callers reach a
        /// subclass's overrides. DebuggerStepThrough makes the debugger step over these thin
        /// forwards.
        /// </summary>
        string IAppearanceAdapter.DefaultFillPropertyName
        {
            [DebuggerStepThrough]
            get
            {
                return DefaultFillPropertyName;
            }
        }

        string IAppearanceAdapter.DefaultStrokePropertyName
        {
            [DebuggerStepThrough]
            get
            {
                return DefaultStrokePropertyName;
            }
        }

        string IAppearanceAdapter.DefaultButtonBackgroundPropertyName
        {
            [DebuggerStepThrough]
            get
            {
                // This literal must stay equal to buttonBackgroundPropertyName, the name
                // DefaultButtonBackgroundFillInfo reads and writes.
                return "ButtonBackground";
            }
        }

        string IAppearanceAdapter.DefaultEffectsPropertyName
        {
            [DebuggerStepThrough]
            get
            {
                return DefaultEffectsPropertyName;
            }
        }

        string IAppearanceAdapter.DefaultEffectPropertyName
        {
            [DebuggerStepThrough]
            get
            {
                return DefaultEffectPropertyName;
            }
        }

        IFillInfo IAppearanceAdapter.DefaultFillInfo
        {
            [DebuggerStepThrough]
            get
            {
                return DefaultFillInfo;
            }
            [DebuggerStepThrough]
            set
            {
                // Goes through the protected setter, and so through ApplyFillInfo with the cached
                // default fill name.
                DefaultFillInfo = value;
            }
        }

        List<IFillInfo> IAppearanceAdapter.FillInfoList
        {
            [DebuggerStepThrough]
            get
            {
                return FillInfoList;
            }
        }

        [DebuggerStepThrough]
        IFillInfo IAppearanceAdapter.GetFillInfo(string propertyName)
        {
            return GetFillInfo(propertyName);
        }

        [DebuggerStepThrough]
        void IAppearanceAdapter.ApplyFillInfo(string propertyName, IFillInfo modifiedFillInfo)
        {
            ApplyFillInfo(propertyName, modifiedFillInfo);
        }

        IButtonBackgroundFillInfo IAppearanceAdapter.DefaultButtonBackgroundFillInfo
        {
            [DebuggerStepThrough]
            get
            {
                return DefaultButtonBackgroundFillInfo;
            }
            [DebuggerStepThrough]
            set
            {
                // Always writes to the ButtonBackground property, whatever property the assigned
                // info was read from.
                DefaultButtonBackgroundFillInfo = value;
            }
        }

        IStrokeInfo IAppearanceAdapter.DefaultStrokeInfo
        {
            [DebuggerStepThrough]
            get
            {
                return DefaultStrokeInfo;
            }
            [DebuggerStepThrough]
            set
            {
                DefaultStrokeInfo = value;
            }
        }

        [DebuggerStepThrough]
        IStrokeInfo IAppearanceAdapter.GetStrokeInfo(string propertyName)
        {
            return GetStrokeInfo(propertyName);
        }

        [DebuggerStepThrough]
        void IAppearanceAdapter.ApplyStrokeInfo(string propertyName, IStrokeInfo modifiedStrokeInfo)
        {
            ApplyStrokeInfo(propertyName, modifiedStrokeInfo);
        }

        IEffectsInfo IAppearanceAdapter.DefaultEffectsInfo
        {
            [DebuggerStepThrough]
            get
            {
                return DefaultEffectsInfo;
            }
            [DebuggerStepThrough]
            set
            {
                DefaultEffectsInfo = value;
            }
        }

        [DebuggerStepThrough]
        IEffectsInfo IAppearanceAdapter.GetEffectsInfo(string propertyName)
        {
            return GetEffectsInfo(propertyName);
        }

        [DebuggerStepThrough]
        void IAppearanceAdapter.ApplyEffectsInfo(string propertyName, IEffectsInfo modifiedEffectsInfo)
        {
            ApplyEffectsInfo(propertyName, modifiedEffectsInfo);
        }

        IEffectInfo IAppearanceAdapter.DefaultEffectInfo
        {
            [DebuggerStepThrough]
            get
            {
                return DefaultEffectInfo;
            }
            [DebuggerStepThrough]
            set
            {
                DefaultEffectInfo = value;
            }
        }

        [DebuggerStepThrough]
        IEffectInfo IAppearanceAdapter.GetEffectInfo(string propertyName)
        {
            return GetEffectInfo(propertyName);
        }

        [DebuggerStepThrough]
        void IAppearanceAdapter.ApplyEffectInfo(string propertyName, IEffectInfo modifiedEffectInfo)
        {
            ApplyEffectInfo(propertyName, modifiedEffectInfo);
        }

        IFontInfo IAppearanceAdapter.DefaultFontInfo
        {
            [DebuggerStepThrough]
            get
            {
                return DefaultFontInfo;
            }
            [DebuggerStepThrough]
            set
            {
                DefaultFontInfo = value;
            }
        }

        IFontInfo IAppearanceAdapter.GetFontInfo()
        {
            // This parameterless version reads the default font color property; the overload below
            // accepts any property name.
            return GetFontInfo();
        }

        IFontInfo IAppearanceAdapter.GetFontInfo(string propertyName)
        {
            return GetFontInfo(propertyName);
        }

        [DebuggerStepThrough]
        void IAppearanceAdapter.ApplyFontInfo(IFontInfo modifiedFontInfo)
        {
            ApplyFontInfo(modifiedFontInfo);
        }

        [DebuggerStepThrough]
        T IAppearanceAdapter.GetDefaultInfo<T>()
        {
            return GetDefaultInfo<T>();
        }

        [DebuggerStepThrough]
        void IAppearanceAdapter.ApplyDefaultInfo<T>(T modifiedInfo)
        {
            ApplyDefaultInfo<T>(modifiedInfo);
        }

        [DebuggerStepThrough]
        T IAppearanceAdapter.GetInfo<T>(string propertyName)
        {
            return GetInfo<T>(propertyName);
        }

        [DebuggerStepThrough]
        void IAppearanceAdapter.ApplyInfo<T>(string propertyName, T modifiedInfo)
        {
            this.ApplyInfo<T>(propertyName, modifiedInfo);
        }

        [DebuggerStepThrough]
        void IAppearanceAdapter.IncreaseFontSize()
        {
            this.IncreaseFontSize();
        }

        [DebuggerStepThrough]
        void IAppearanceAdapter.DecreaseFontSize()
        {
            this.DecreaseFontSize();
        }

        [DebuggerStepThrough]
        void IAppearanceAdapter.RevertAppearance()
        {
            this.RevertAppearance();
        }

        [DebuggerStepThrough]
        void IAppearanceAdapter.CommitAppearance()
        {
            this.CommitAppearance();
        }

        [DebuggerStepThrough]
        void IAppearanceAdapter.ClearAppearance(DependencyObject dependencyObject, string dependencyPropertyName)
        {
            // Acts on the object passed in, which need not be AdaptedObject.
            this.ClearAppearance(dependencyObject, dependencyPropertyName);
        }

        [DebuggerStepThrough]
        string IAppearanceAdapter.GetDefaultPropertyName<T>()
        {
            // Reports the name for the adapter's own element; the overload taking an object is not
            // exposed through the interface.
            return this.GetDefaultPropertyName<T>();
        }

        FrameworkElement IAppearanceAdapter.AdaptedObject
        {
            [DebuggerStepThrough]
            get
            {
                // Returns the protected virtual property, so an override also changes which
                // element interface callers see.
                return this.AdaptedObject;
            }
        }

        #endregion //IAppearance
    }
}
