using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic
{
    /// <summary>
    /// Exports an IAuditTrailSettings type.
    /// </summary>
    [Export(typeof(IAuditTrailSettings))]
    public class AuditTrailSettings : XmlBasicSettings, IAuditTrailSettings
    {}
}
