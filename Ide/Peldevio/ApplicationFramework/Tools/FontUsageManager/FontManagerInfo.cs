namespace Peldevio.ApplicationFramework.Tools.FontUsageManager
{
   using System.Windows.Media;
   using Interfaces;

   /// <summary>
   /// Carries family, size and style for a font file lookup; everything but Underline is exposed
   /// only through the explicit IFontManagerInfo members.
   /// </summary>
   public class FontManagerInfo : IFontManagerInfo
   {
      /// <summary>
      /// Field for Font Family
      /// </summary>
      private FontFamily m_fontFamily;

      /// <summary>
      /// Field for Bold
      /// </summary>
      private bool m_bold;
      
      /// <summary>
      /// Field for Italic
      /// </summary>
      private bool m_italic;

      /// <summary>
      /// Underline
      /// </summary>
      private bool m_underline;

      /// <summary>
      /// Field for Font Size
      /// </summary>
      private double m_fontSize;

      /// <summary>
      /// Underline the font or not.
      /// </summary>
      private bool Underline
      {
         get
         {
            return m_underline;
         }

         set
         {
            m_underline = value;
         }
      }

      /// <summary>
      /// Default constructor
      /// </summary>
      public FontManagerInfo()
      {          
      }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="fontFamilyName">Font Family</param>
      /// <param name="fontSizePoints">Font Size</param>
      /// <param name="bold">Bold</param>
      /// <param name="italic">Italic</param>
      /// <param name="underline">Underline</param>
      public FontManagerInfo(string fontFamilyName, double fontSizePoints, bool bold, bool italic, bool underline)
      {
         // Set Font Properties
         // Set font family name
         m_fontFamily = new FontFamily(fontFamilyName);
         // Set the font size
         m_fontSize = fontSizePoints;
         // Set bold
         m_bold = bold;
         // Set italic
         m_italic = italic;
         // Set Underline
         this.Underline = underline;
      }

      #region Implementation of IFontInfo
      
      /// <summary>
      /// Font method. Returns the font family.
      /// </summary>
      FontFamily Interfaces.IFontManagerInfo.Font
      {
         get
         {
            return m_fontFamily;
         }

         set
         {
            m_fontFamily = value;
         }
      }

      /// <summary>
      /// Boldify the font or not.
      /// </summary>
      bool Interfaces.IFontManagerInfo.Bold
      {
         get
         {
            return m_bold;
         }

         set { m_bold = value; }
      }

      /// <summary>
      /// Italic the font or not.
      /// </summary>
      bool Interfaces.IFontManagerInfo.Italic
      {
         get
         {
            return m_italic;
         }

         set { m_italic = value; }
      }

      /// <summary>
      /// Underline the font or not.
      /// </summary>
      bool IFontManagerInfo.Underline
      {
         get
         {
            return this.Underline;
         }

         set
         {
            this.Underline = value;
         }
      }

      /// <summary>
      /// Font Size
      /// </summary>
      double Interfaces.IFontManagerInfo.FontSize
      {
         get
         {
            return m_fontSize;
         }
         set { m_fontSize = value; }
      }

      #endregion
   }
}
