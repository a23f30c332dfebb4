using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Reports
{
    [Export(typeof (IReportSettings))]
    public class ReportSettings : XmlBasicSettings, IReportSettings
    {
        //since reports does not define any element besides ReportInfo, this class is created only to maintain existing convention
    }
}
