namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic
{
    /// <summary>
    /// The template and extension files of the audit trail, filled by its merger before its commands run.
    /// </summary>
    public interface IAuditTrailSettings : IXmlBasicSettings
    {
    }
}
