namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Reports
{
    using XmlMergeBasic;

    /// <summary>
    /// The template and extension files of the reports, filled by its merger before its commands run.
    /// </summary>
    public interface IReportSettings : IXmlBasicSettings
    {
    }
}
