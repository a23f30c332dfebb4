namespace Peldevio.ApplicationFramework.Interfaces.Reporting
{
    /// <summary>
    /// The formats a report is saved in.
    /// </summary>
    public enum ReportFormats
    {
        Excel,
        Pdf,
        Both,
        Word,
        Word2PDF,
        Word2PDFA
    }
}
