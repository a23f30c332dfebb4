namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// The alarm banner's default sizes: a column's 100 (the converter's own worked example), a
    /// bevel's width (a bevel effect's default, 20) and, where the banner's size can't be read, one
    /// alarm row's height (the viewer's autosized row at WPF's default font size 12: 24; chosen).
    /// </summary>
    internal static class AlarmBannerConstants
    {
        public const double DefaultColumnWidth = 100;
        public const double DefaultBevelWidth = 20;
        public const double DefaultYSize = 24;
    }
}
