namespace Peldevio.ApplicationFramework.Tools.FontUsageManager
{
   using System.Collections;
   using System.Collections.Generic;
   using System.Drawing;
   using System.Windows;
   using Interfaces;
   using Peldevio.ApplicationFramework.Tools.Font;
   using Common.Font;
   using Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance;
   using IFontManager = Peldevio.ApplicationFramework.Tools.Font.IFontManager;
   using System.Diagnostics;

   /// <summary>
   /// Lists installed fonts as WPF families and maps screen elements to the font files they use;
   /// the font manager and the font list are both built on first use.
   /// </summary>
   public class FontService : IFontService
   {
      /// <summary>
      /// The FontService Logger
      /// </summary>
      private static readonly log4net.ILog s_log = log4net.LogManager.GetLogger(typeof(FontManager));

      /// <summary>
      /// The font manager
      /// </summary>
      private IFontManager m_fontManager = null;

      /// <summary>
      /// The font Resource Usage List
      /// </summary>
      private List<IFontFamilyListItem> m_fontFamilyList = null;

      /// <summary>
      /// The list is built once and cached, so fonts installed afterwards are not picked up by this
      /// instance.
      /// </summary>
      protected virtual List<IFontFamilyListItem> FontFamilyListItems
      {
         get
         {
            // Only load the font resources if not already done so
            if (this.m_fontFamilyList == null)
            {
               this.LoadFontResources();
            }

            return this.m_fontFamilyList;
         }
      }

      private IFontManager FontManager
      {
         get
         {
            if (this.m_fontManager == null)
            {
               // Wrapping in CachedFontManager means repeated file and name lookups reuse earlier
               // results instead of querying fonts again.
               this.m_fontManager = new CachedFontManager(new FontManager());
            }
            return this.m_fontManager;
         }
      }

      public FontService()
      {
      }

      /// <summary>
      /// Lets a caller supply its own font manager, which the lazy getter then keeps instead of
      /// creating one.
      /// </summary>
      internal FontService(IFontManager fontManager)
      {
         this.m_fontManager = fontManager;
      }

      /// <summary>
      /// Initializes the Lazy FontManager.
      /// </summary>
      internal void PreloadFontManager()
      {
         if (this.m_fontManager == null)
         {
            // Reading the property is only done to force creation of the manager ahead of first
            // real use.
            var fontManager = this.FontManager;
         }
      }

      private void LoadFontResources()
      {
         this.m_fontFamilyList = new List<IFontFamilyListItem>();
         FontConverterHelper fontConverterHelper = new FontConverterHelper();

         // Add all the font to the list
         foreach (string fontName in this.FontManager.GetValidFontNames())
         {
            // A name that cannot be turned into a WPF family is logged and skipped, so one bad
            // font leaves the rest of the list intact.
            try
            {
               // Convert font Name into a FontFamily
               this.m_fontFamilyList.Add(new FontFamilyListItem(fontConverterHelper.ConvertToWPFFamily(fontName)));
            }
            catch (System.ArgumentException ex)
            {
               s_log.Error(string.Format(CommonInterfacesRes.E_FontUsageManagerImportFontError, fontName), ex);
            }
         }

         // Sort font names alphabetically
         this.m_fontFamilyList.Sort((a, b) => a.FontFamily.ToString().CompareTo(b.FontFamily.ToString()));
      }

      /// <summary>
      /// Returns each font file once, in the order first met; elements without an appearance
      /// adapter or font info, and fonts with no file, add nothing. Every item must be a
      /// FrameworkElement or the cast in the loop throws.
      /// </summary>
      protected virtual IList<string> GetFontFiles(ICollection elements)
      {
         List<string> uniqueFontFiles = new List<string>();

         foreach (FrameworkElement dependencyElement in elements)
         {
            // First get the font usage data from the framework element
            IFontInfo fontUsageData = this.GetFontInfo(dependencyElement);
            if (null != fontUsageData)
            {
               // Now get the font resource that is associated with this font setting
               // Note that here we just get the filename that contains the font, that is good enough
               // since the font name is already in the manifest
               string fontFile = this.GetFontFile(fontUsageData);
               if (!string.IsNullOrEmpty(fontFile))
               {
                  // Check to see if we've already got the font accounted for
                  if (!uniqueFontFiles.Contains(fontFile))
                  {
                     // If this is a new font, add it to the list
                     uniqueFontFiles.Add(fontFile);
                  }
               }
            }
         }

         return uniqueFontFiles;
      }

      protected virtual string GetFontFile(IFontManagerInfo fontInfo)
      {
         return this.FontManager.GetFontFile(fontInfo);
      }

      protected virtual string GetFontFile(Font font)
      {
         // Size is taken in points, so a 12 pt font passes 12 whatever unit the Font was created
         // with.
         IFontManagerInfo info = new FontManagerInfo(font.FontFamily.Name, font.SizeInPoints, font.Bold, font.Italic, font.Underline);
         return this.GetFontFile(info);
      }

      protected virtual string GetFontFile(string fontName)
      {
         return this.FontManager.GetFontFile(fontName);
      }

      protected virtual IFontInfo GetFontInfo(FrameworkElement element)
      {
         IAppearanceAdapter adapter = AppearanceAdapterService.GetAdapter(element);

         if (adapter == null)
         {
            return null;
         }
         else
         {
            return adapter.GetFontInfo();
         }
      }

      private bool IsValidFont(string value)
      {
         // This scans the full name list on every call, and the match is case-sensitive.
         return this.FontManager.GetValidFontNames().Contains(value);
      }

      [DebuggerStepThrough]
      IList<string> IFontService.GetFontFiles(ICollection elements)
      {
         return this.GetFontFiles(elements);
      }

      [DebuggerStepThrough]
      string IFontService.GetFontFile(IFontManagerInfo fontInfo)
      {
         return this.GetFontFile(fontInfo);
      }

      [DebuggerStepThrough]
      string IFontService.GetFontFile(Font font)
      {
         return this.GetFontFile(font);
      }

      [DebuggerStepThrough]
      string IFontService.GetFontFile(string fontName)
      {
         return this.GetFontFile(fontName);
      }

      [DebuggerStepThrough]
      IFontInfo IFontService.GetFontInfo(FrameworkElement element)
      {
         return this.GetFontInfo(element);
      }

      List<IFontFamilyListItem> IFontService.FontFamilyListItems
      {
         get
         {
            return this.FontFamilyListItems;
         }
      }

      [DebuggerStepThrough]
      bool IFontService.IsValidFont(string value)
      {
         return this.IsValidFont(value);
      }
   }
}
