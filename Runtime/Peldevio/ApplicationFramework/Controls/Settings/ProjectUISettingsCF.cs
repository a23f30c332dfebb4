/*
 * Exposes project-wide UI appearance values (colors, brushes, fonts, message box delay, list item
 * height) as static properties, each read from the project configuration's UI settings when those
 * exist. Every property passes two delegates to GetProjectUISetting: a selector applied to the
 * settings object and a fallback that produces a hard-coded default. The settings object is looked
 * up through the service container the first time a lookup succeeds and is kept in a static field
 * for all later reads. Until a project configuration can be found, every property returns its
 * default and the lookup is retried on the next read.
 */
using System.Drawing;

using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Settings
{
    public class ProjectUISettingsCF
    {
        /// <summary>
        /// Shared cache of the resolved UI settings. It stays null until a configuration is found
        /// and is never reset afterwards, so later reads keep using the first settings object
        /// obtained.
        /// </summary>
        private static IProjectUISettings _uiSettings;

        /// <summary>
        /// Returns valueFunc applied to the cached or newly resolved settings, or
        /// defaultValueFunc() when no configuration exists. Both delegates must be non-null,
        /// otherwise an ArgumentException is thrown before any lookup happens.
        /// </summary>
        private static T GetProjectUISetting<T>(System.Func<IProjectUISettings, T> valueFunc, System.Func<T> defaultValueFunc)
        {
			if  (valueFunc == null ) 
            {
                throw new System.ArgumentException( bu.eog("\0\0\0\0\v\0",62526),bu.eog("\0\0\0\0\n",62027) );	
            }
			if  (defaultValueFunc == null ) 
            {
                throw new System.ArgumentException( bu.eog("\0\0\0\0\v\0",59598),bu.eog("\0\0\0\0\n",58247) );	
            }
            
            // Reading the static field once into a local means the null test and the selector call
            // below work on the same reference.
            IProjectUISettings uiSettings = _uiSettings;
			if  (uiSettings == null ) 
			{ 
				// Resolves the project configuration object by key from the global reference
				// service. A null result sends this call to the fallback.
				var configService = Core.Api.Service.ServiceContainerCF.GetService<Core.Api.GlobalReference.IGlobalReferenceService>().GetObject<Peldevio.ApplicationFramework.Interfaces.IProjectConfiguration>( bu.eog("\f\0\0\0\n",57382) );
				if  (configService != null ) 
				{
					// After this assignment, later calls skip the service lookup entirely.
					_uiSettings  = configService.UISettings;
            		uiSettings = _uiSettings;
				} 
				else 
				{ 
					// Nothing is cached on this path, so the next property read repeats the
					// lookup.
					return defaultValueFunc();
				} 
			} 
            // Exceptions raised inside the selector reach the caller. The default is used only
            // when no configuration is found, not when reading a value fails.
            return valueFunc(uiSettings);            
        }
        
        public static BrushCF Background
        {
            get
            {
                // The cast through object is checked at run time, so a settings brush that is not
                // a BrushCF throws InvalidCastException instead of falling back to the white
                // default.
                return GetProjectUISetting(c => (BrushCF)(object)c.Background, () => new BrushCF(System.Drawing.Color.White));
            }
        }

        public static System.Drawing.Color Foreground
        {
            get
            {
                return GetProjectUISetting(c => c.Foreground, () => System.Drawing.Color.Black);
            }
        }
        
        public static BrushCF ControlBackground
        {
            get
            {
                return GetProjectUISetting(c => (BrushCF)(object)c.ControlBackground, () => new BrushCF(System.Drawing.Color.Black));
            }
        }

        public static System.Drawing.Color ControlForeground
        {
            get
            {
                return GetProjectUISetting(c => c.ControlForeground, () => System.Drawing.Color.White);
            }
        }

        public static string FontFamilyName
        {
            get
            {
                return GetProjectUISetting(c => c.Font.FamilyName, () => bu.eog("\n\0\n\t\0\t\0\b",59420));
            }
        }

        public static int FontSizePixels
        {
            get
            {
                return GetProjectUISetting(c => c.Font.SizePixels, () => 14);
            }
        }

        public static bool FontBold
        {
            get
            {
                return GetProjectUISetting(c => c.Font.Bold, () => false);
            }
        }

        public static bool FontItalic
        {
            get
            {
                return GetProjectUISetting(c => c.Font.Italic, () => false);
            }
        }

        public static bool FontUnderline
        {
            get
            {
                return GetProjectUISetting(c => c.Font.Underline, () => false);
            }
        }

        public static System.Drawing.Font Font
        {
            get
            {
				// With settings present, TextMeasurementHelper builds the font from the five font
				// parts. Otherwise a regular-style font of size 14 is created, the same number as
				// the FontSizePixels default.
				return GetProjectUISetting(c => TextMeasurementHelper.GetFont(c.Font.FamilyName, c.Font.SizePixels, c.Font.Bold, c.Font.Italic, c.Font.Underline), () => new System.Drawing.Font(bu.eog("\v\0\t\t\0\t\0\b",61827), 14, FontStyle.Regular));
            }
        }

        public static System.Drawing.FontStyle FontStyle
        {
            get
            {
				return GetProjectUISetting(c => TextMeasurementHelper.GetFontStyle(c.Font.Bold, c.Font.Italic, c.Font.Underline), () => FontStyle.Regular);
            }
        }
		
        public static string TitleFontFamilyName
        {
            get
            {
                return GetProjectUISetting(c => c.TitleFont.FamilyName, () => bu.eog("\n\0\n\t\0\t\0\b",63502));
            }
        }

        public static int TitleFontSizePixels
        {
            get
            {
                return GetProjectUISetting(c => c.TitleFont.SizePixels, () => 22);
            }
        }

        public static bool TitleFontBold
        {
            get
            {
                return GetProjectUISetting(c => c.TitleFont.Bold, () => false);
            }
        }

        public static bool TitleFontItalic
        {
            get
            {
                return GetProjectUISetting(c => c.TitleFont.Italic, () => false);
            }
        }

        public static bool TitleFontUnderline
        {
            get
            {
                return GetProjectUISetting(c => c.TitleFont.Underline, () => false);
            }
        }

        public static System.Drawing.Font TitleFont
        {
            get
            {
				// Follows the same pattern as Font, using the title font parts and a fallback size
				// of 22, the same number as the TitleFontSizePixels default.
				return GetProjectUISetting(c => TextMeasurementHelper.GetFont(c.TitleFont.FamilyName, c.TitleFont.SizePixels, c.TitleFont.Bold, c.TitleFont.Italic, c.TitleFont.Underline), () => new System.Drawing.Font(bu.eog("\n\0\t\t\0\t\0\t",63617), 22, FontStyle.Regular));
            }
        }
        
        public static System.TimeSpan MessageBoxDelay
        {
            get
            {
                // Falls back to a 20-second delay when no configuration is available.
                return GetProjectUISetting(c => c.MessageBoxDelay, () => System.TimeSpan.FromSeconds(20));
            }
        }

        public static int ListItemHeight
        {
            get
            {
                return GetProjectUISetting(c => c.ListItemHeight, () => 10);
            }
        }
    }
}
