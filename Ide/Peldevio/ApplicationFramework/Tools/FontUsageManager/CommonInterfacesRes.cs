namespace Peldevio.ApplicationFramework.Tools.FontUsageManager
{
   /// <summary>
   /// The font usage manager's log messages.
   /// </summary>
   internal static class CommonInterfacesRes
   {
      public const string E_FontUsageManagerImportFontError = "E_FontUsageManagerImportFontError";
   }
}
