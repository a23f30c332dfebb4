/*
 * Loads WPF styles by key from two style sets, a default set and a compact set, each built once in
 * the static constructor. Lookups search both sets, and CurrentTerminalGroup decides which set
 * goes first, so it must be set before loading to get the Mobile order. Listing styles for a type
 * collects matching keys from both sets, drops feature dictionaries whose feature is not
 * activated, and sorts the names. The sets, the per-type result cache, the resolved target service
 * and the terminal group are static and shared by every instance, and the virtual instance methods
 * only forward to the static ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using log4net;
using Peldevio.ApplicationFramework.Common.Security.Feature;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Feature;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using ProjectTarget = Core.Api.Platform.TargetPlatform;

namespace Peldevio.ApplicationFramework.Common.Graphics.Controls
{
    public class StyleHelper
    {
        #region Fields

        private static readonly ILog log = LogManager.GetLogger(typeof(StyleHelper));
        /// <summary>
        /// Appended to a key when the Mobile lookup retries the compact set, and stripped from a
        /// key ending with it when the default set is retried.
        /// </summary>
        public const string CompactStyleSuffix = "_Compact";

        private const string GenericStylesUri = "pack://application:,,,/Controls;component/themes/generic.xaml";
        private const string CompactStylesUri = "pack://application:,,,/Controls;component/themes/Compact/CompactStyles.xaml";
        /// <summary>
        /// Container whose MergedDictionaries hold one dictionary per added URI. Lookups read the
        /// dictionaries merged into each of those, so styles must sit one merge level below the
        /// loaded file.
        /// </summary>
        private static readonly ResourceDictionary defaultDictionary;
        private static readonly ResourceDictionary compactDictionary;
        /// <summary>
        /// Per-type answer for HasStyle, filled only by HasStyleDefined. It stores negative results
        /// too, and no code removes entries.
        /// </summary>
        private static readonly Dictionary<Type, bool> hasStyleCache = new Dictionary<Type, bool>();
        private static ITargetService targetService;
        /// <summary>
        /// Holds the enum's default value until a caller assigns CurrentTerminalGroup.
        /// </summary>
        private static TerminalGroup currentTerminalGroup;

        #endregion

        #region Constructor

        /// <summary>
        /// defaultDictionary must exist before AddUri runs, because AddUri adds to it. The same
        /// holds for compactDictionary and AddUriToMobile. Both add methods swallow load failures,
        /// so a resource that can't be read leaves an empty set instead of failing type
        /// initialization.
        /// </summary>
        static StyleHelper()
        {
            defaultDictionary = new ResourceDictionary();
            AddUri(GenericStylesUri);

            compactDictionary = new ResourceDictionary();
            AddUriToMobile(CompactStylesUri);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Outside design mode this always gives the plain name. In design mode it gives the plain
        /// name only when the current target is Terminal, and the "_Compact" name for any other
        /// target.
        /// </summary>
        public static string DefaultButtonStyleName
        {
            get
            {
                string name = !PeldevioDesignerProperties.IsInDesignMode || TargetService.CurrentTarget.Id == ProjectTarget.Terminal
                    ? "PeldevioDefaultButtonStyle"
                    : "PeldevioDefaultButtonStyle_Compact" ;
                return name;
            }
        }

        /// <summary>
        /// Resolved on first use and kept. If the container returns null, the lookup runs again on
        /// the next access.
        /// </summary>
        public static ITargetService TargetService
        {
            get
            {
                if (targetService == null)
                {
                    targetService = ServiceContainerCF.GetService<ITargetService>();
                }
                return targetService;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Exact, case-sensitive comparison, so a null name or a name in a different case returns
        /// false.
        /// </summary>
        public static bool IsDefaultButtonStyle( string styleName )
        {
            return styleName == "PeldevioDefaultButtonStyle" || styleName == "PeldevioDefaultButtonStyle_Compact";
        }

        /// <summary>
        /// Mobile searches compact then default; any other group searches default then compact. The
        /// key is used unchanged in both sets.
        /// </summary>
        public static Style LoadStyleFromResource( FrameworkElement target, string resourceKey )
        {
            Type targetType = target.GetType();
            if ( CurrentTerminalGroup == TerminalGroup.Mobile)
            {
                return LoadFirstStyleFromDictionaryList ( compactDictionary.MergedDictionaries, defaultDictionary.MergedDictionaries, resourceKey, targetType );
            }
            else
            {
                return LoadFirstStyleFromDictionaryList( defaultDictionary.MergedDictionaries, compactDictionary.MergedDictionaries, resourceKey, targetType );
            }
        }

        /// <summary>
        /// The second list is searched only when the first yields null.
        /// </summary>
        private static Style LoadFirstStyleFromDictionaryList( IEnumerable<ResourceDictionary> dictionaryList, IEnumerable<ResourceDictionary> nextDictionaryList, string resourceKey, Type targetType )
        {
            Style style = LoadStyleFromDictionary( resourceKey, targetType, dictionaryList );
            return style ?? LoadStyleFromDictionary( resourceKey, targetType, nextDictionaryList );
        }

        /// <summary>
        /// Mobile with key "Foo" tries compact "Foo", then compact "Foo_Compact", then default
        /// "Foo". Any other group skips the compact set: key "Foo_Compact" tries default
        /// "Foo_Compact" and then default "Foo". The compact lookup at the top runs in every case,
        /// but its result is used only for Mobile.
        /// </summary>
        public static Style LoadStyleFromResourceBasedOnTerminalGroup( FrameworkElement target, string resourceKey )
        {
            Style loadedStyle;
            Type targetType = target.GetType();
            loadedStyle = LoadStyleFromDictionary( resourceKey, targetType, compactDictionary.MergedDictionaries );
            if ( CurrentTerminalGroup == TerminalGroup.Mobile )
            {
                if ( loadedStyle != null )
                {
                    return loadedStyle;
                }

                Style terminalStyle = LoadStyleFromDictionary( resourceKey + CompactStyleSuffix, targetType, compactDictionary.MergedDictionaries );
                if ( terminalStyle != null )
                {
                    return terminalStyle;
                }
            }

            Style style = LoadStyleFromDictionary( resourceKey, targetType, defaultDictionary.MergedDictionaries );
            if ( style != null )
            {
                return style;
            }

            // The key ends with the suffix, so the last occurrence of the suffix is that ending,
            // and only it is removed.
            return resourceKey.EndsWith( CompactStyleSuffix ) ? LoadStyleFromDictionary( resourceKey.Substring ( 0, resourceKey.LastIndexOf ( CompactStyleSuffix ) ), targetType, defaultDictionary.MergedDictionaries ) : null;
        }

        /// <summary>
        /// Returns the first style stored under resourceKey whose TargetType is the element's type
        /// or one of its base types. Otherwise it returns null, including after an exception.
        /// </summary>
        private static Style LoadStyleFromDictionary( string resourceKey, Type targetType, IEnumerable<ResourceDictionary> dictionaryList )
        {
            try
            {
                foreach ( ResourceDictionary resourceDictionary in dictionaryList )
                {
                    foreach ( ResourceDictionary dictionary in resourceDictionary.MergedDictionaries )
                    {
                        // Check if the current resource dictionary has a style with the
                        // searched key and a target type that is either the same as or a base class
                        // of the TargetType.
                        foreach ( var key in dictionary.Keys )
                        {
                            // Keys that are not strings, such as type keys, give null from the
                            // cast and are skipped, as are empty string keys.
                            if ( key == null || string.IsNullOrEmpty ( key as string ) )
                            {
                                continue;
                            }
                            try
                            {
                                // The indexer is always called with resourceKey, not with the
                                // current key. The key loop only gates the lookup: a dictionary
                                // with no non-empty string key is never queried, and otherwise the
                                // same lookup repeats once per key until a match.
                                var style = dictionary[ resourceKey ] as Style;
                                if ( style != null &&
                                     ( style.TargetType == targetType || style.TargetType.IsAssignableFrom ( targetType ) ) )
                                {
                                    return style;
                                }
                            }
                            catch ( Exception ex )
                            {
                                // A failure on one key is logged and the loop moves on to the next
                                // key.
                                log.Error ( string.Format( "Key {0} from( {1} )", key, dictionary.Source ), ex );
                            }
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                // Only the message is logged here, and the method falls through and returns null.
                log.ErrorFormat ( "Exception on LoadStyleFromDictionary from:{0}, exception:{1}", resourceKey, ex.Message );
            }

            return null;
        }

        /// <summary>
        /// SetUglyStyle loads through this virtual method, so an override changes where it gets its
        /// style.
        /// </summary>
        public virtual Style LoadStyle( FrameworkElement target, string resourceKey )
        {
            return LoadStyleFromResource( target, resourceKey );
        }

        /// <summary>
        /// A cache miss goes to HasStyleDefined, which computes the answer and stores it.
        /// </summary>
        public virtual bool HasStyle( Type targetType )
        {
            if ( hasStyleCache.ContainsKey( targetType ) )
            {
                return hasStyleCache[ targetType ];
            }
            return HasStyleDefined( targetType );
        }

        public static string GetStyleResourceName( string styleResourceName )
        {
            //Si es un default el name de la clase, pasar por el getter, si no, no!
            return IsDefaultButtonStyle( styleResourceName ) ? DefaultButtonStyleName : styleResourceName;
        }

        /// <summary>
        /// The flag is true outside design mode, and it is what gets passed to IsFalse. Either
        /// default button name is reported as the plain one, whichever variant the element uses.
        /// </summary>
        public static string GetCurrentButtonStyle( FrameworkElement targetObject )
        {
	        bool assertInDesignMode = PeldevioDesignerProperties.IsInDesignMode == false;
            Assert.IsFalse( assertInDesignMode, "Only available in design mode" );
            string buttonStyle = GetCurrentStyleOnElement( targetObject );
            return IsDefaultButtonStyle( buttonStyle ) ? "PeldevioDefaultButtonStyle" : buttonStyle;
        }

        /// <summary>
        /// Reverse lookup. Every style name listed for the element's type, including base-type
        /// styles, is loaded with the terminal-group order. The first name whose style is the
        /// element's Style instance, or equals it, is returned. Names are tried in sorted order. A
        /// null element, an element without a style, or no match gives an empty string.
        /// </summary>
        public static string GetCurrentStyleOnElement( FrameworkElement targetObject )
        {
            if ( targetObject == null || targetObject.Style == null )
            {
                return String.Empty;
            }
            string[] candidateStyleNames = GetStylesFromResource( targetObject.GetType() );

            for ( int i = 0; i < candidateStyleNames.Length; i++ )
            {
                string styleName = candidateStyleNames[ i ];
                Style loadedStyle = LoadStyleFromResource( targetObject, styleName );

                if ( loadedStyle == null )
                {
                    continue;
                }
                if ( loadedStyle == targetObject.Style )
                {
                    return styleName;
                }
                if ( loadedStyle.Equals( targetObject.Style ) )
                {
                    return styleName;
                }
            }
            return String.Empty;
        }


        public virtual string GetCurrentStyle( FrameworkElement targetObject )
        {
            return GetCurrentStyleOnElement( targetObject );
        }

        /// <summary>
        /// A new dictionary is loaded from the URI on every call. Only its own entries are
        /// compared, by the key's ToString, so a type key matches its type name. The value is
        /// returned as is and need not be a Style.
        /// </summary>
        public static object GetStyleFromResource( string uriPath, string styleName )
        {
            var resourceDictionary = new ResourceDictionary {Source = new Uri( uriPath ) };
            foreach ( DictionaryEntry resourceKeyValuePair in resourceDictionary )
            {
                if ( resourceKeyValuePair.Key.ToString() == styleName )
                {
                    return resourceKeyValuePair.Value;
                }
            }
            return null;
        }


        public virtual object GetStyle( string uriPath, string styleName )
        {
            return GetStyleFromResource( uriPath, styleName );
        }

        /// <summary>
        /// The same type rule as the lookups: the style's TargetType must be the element's type or
        /// a base of it. On a mismatch or a null style the element is left unchanged and false is
        /// returned.
        /// </summary>
        public static bool SetStyleOnElement( FrameworkElement target, Style style )
        {
            if ( style == null )
            {
                return false;
            }

            // I want exact equivalence actually, but some Button controls that are
            // not the Button type want to use the Button style, so I allow subclassing
            Type elementType = target.GetType();
            if ( style.TargetType != elementType &&
                 !style.TargetType.IsAssignableFrom( elementType ) )
            {
                return false;
            }

            target.Style = style; //Tenemos que poner el estilo en el visual elemnt
            return true;
        }

        public virtual bool SetStyle( FrameworkElement target, Style style )
        {
            return SetStyleOnElement( target, style );
        }

        public static string[] GetStylesFromResource( Type targetType )
        {
            return GetStylesFromResource( targetType, false );
        }

        /// <summary>
        /// With exactTypeMatch false, styles whose TargetType is a base type of targetType are
        /// included.
        /// </summary>
        public static string[] GetStylesFromResource( Type targetType, bool exactTypeMatch )
        {
            return GetAvailableStylesForType( targetType, exactTypeMatch );
        }

        public virtual string[] GetStyles( Type targetType )
        {
            return GetStylesFromResource( targetType );
        }

        /// <summary>
        /// The first call for a type lists all its styles, including base-type matches, and caches
        /// whether any exist. A type with no styles therefore stays false even if dictionaries are
        /// added later.
        /// </summary>
        private bool HasStyleDefined( Type type )
        {
            if ( hasStyleCache.ContainsKey( type ) )
            {
                return hasStyleCache[ type ];
            }
            bool styleFound = GetAvailableStylesForType( type, false ).GetLength( 0 ) > 0;
            hasStyleCache.Add( type, styleFound );
            return styleFound;
        }

        /// <summary>
        /// Public, so callers can add files to the default set after static setup. A bad URI or a
        /// resource that fails to load when Source is set is ignored, and nothing is added.
        /// </summary>
        public static void AddUri( string uriPath )
        {
            try
            {
                var uri = new Uri( uriPath );
                var dictionary = new ResourceDictionary();
                dictionary.Source = uri;
                defaultDictionary.MergedDictionaries.Add( dictionary );
            }
            catch ( Exception )
            {
            }
        }

        /// <summary>
        /// Same as AddUri, but adds to the compact set, and only the static constructor calls it.
        /// </summary>
        private static void AddUriToMobile(string uriPath)
        {
            try
            {
                var uri = new Uri( uriPath );
                var dictionary = new ResourceDictionary();
                dictionary.Source = uri;
                compactDictionary.MergedDictionaries.Add( dictionary );
            }
            catch ( Exception )
            {
            }
        }

        /// <summary>
        /// Default-set names come first, then compact-set names, and the combined list is sorted
        /// case-insensitively. A key present in both sets, say "Big", appears twice.
        /// </summary>
        private static string[] GetAvailableStylesForType( Type targetType, bool exactType )
        {
            List<string> availableStyles = new List<string>();

            ResourceDictionary[] mergedDictionariesArray = defaultDictionary.MergedDictionaries.ToArray();

            for ( int i = 0; i < mergedDictionariesArray.Length; i++ )
            {
                ResourceDictionary mergedDictionary = mergedDictionariesArray[ i ];
                availableStyles.AddRange( GetStyleKeyFromDictionary( targetType, exactType, mergedDictionary ) );
            }
            mergedDictionariesArray = compactDictionary.MergedDictionaries.ToArray();
            for ( int i = 0; i < mergedDictionariesArray.Length; i++ )
            {
                ResourceDictionary mergedDictionary = mergedDictionariesArray[ i ];
                availableStyles.AddRange( GetStyleKeyFromDictionary( targetType, exactType, mergedDictionary ) );
            }

            availableStyles.Sort( StringComparer.CurrentCultureIgnoreCase );
            return availableStyles.ToArray();
        }

        /// <summary>
        /// Resolved again on every access, and only read when a feature dictionary is checked.
        /// </summary>
        private static IFeatureSecurityService FeatureSecurityService
        {
            get { return ServiceContainerCF.GetServiceSafe<IFeatureSecurityService>(); }
        }


        /// <summary>
        /// Reads the same two merge levels as LoadStyleFromDictionary. A FeatureResourceDictionary
        /// contributes keys only while its feature is activated. Non-style values are skipped.
        /// </summary>
        private static string[] GetStyleKeyFromDictionary( Type targetType, bool exactType, ResourceDictionary dictionary )
        {
            List<string> matchingStyle = new List<string>();
            foreach ( ResourceDictionary mergedDictionary in dictionary.MergedDictionaries )
            {
                foreach ( var key in mergedDictionary.Keys )
                {
                    if ( key == null || string.IsNullOrEmpty ( key as string ) )
                    {
                        continue;
                    }
                    try
                    {
                        var style = mergedDictionary[ key ] as Style;
                        if ( style == null )
                        {
                            continue;
                        }
                        if (!(mergedDictionary is FeatureResourceDictionary) 
                            || FeatureSecurityService.IsActivated(((FeatureResourceDictionary)mergedDictionary).Feature))
                        {
                            if ( style.TargetType == targetType || ( !exactType && style.TargetType.IsAssignableFrom( targetType ) ) )
                            {
                                // The cast holds because the check above lets only non-empty
                                // string keys through.
                                matchingStyle.Add( (string)key );
                            }
                        }
                    }
                    catch ( Exception ex )
                    {
                        log.Error ( string.Format( "Key {0} from( {1} )", key, mergedDictionary.Source ), ex );
                    }
                }
            }
            return matchingStyle.ToArray();
        }

        /// <summary>
        /// Builds the name from the runtime type, so a Button looks for "Button_Ugly". The style is
        /// applied only if that name is listed for the type, including base-type styles. Otherwise
        /// the element is left as it is, and a false result from SetStyle is ignored.
        /// </summary>
        public void SetUglyStyle(FrameworkElement element)
        {
            var styleFound = GetStyles(element.GetType());
            var styleName = element.GetType().Name + "_Ugly";

            foreach (var s in styleFound)
            {
                if (s != styleName)
                    continue;

                var style = LoadStyle(element, styleName);

                SetStyle(element, style);

                return;
            }
        }

        #endregion

        /// <summary>
        /// Read by both Load methods to order their searches. Nothing in this class assigns it, so
        /// the caller sets it.
        /// </summary>
        public static TerminalGroup CurrentTerminalGroup
        {
            get { return currentTerminalGroup; }
            set { currentTerminalGroup = value; }
        }

        /// <summary>
        /// The style name the designer import gives its converted styled controls, and the part a
        /// touchscreen terminal appends to it; no code shows their values.
        /// </summary>
        public const string PeldevioStyleNameBase = "PeldevioStyleNameBase";

        public const string PeldevioTouchscreenPartOfName = "PeldevioTouchscreenPartOfName";
    }
}
