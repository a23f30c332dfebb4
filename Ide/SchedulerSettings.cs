using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Scheduler;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic;

[Export(typeof (ISchedulerSettings))]
internal class SchedulerSettings : XmlBasicSettings, ISchedulerSettings
{
    //since scheduler does not define any element besides SchedulerInfo, this class is created only to maintain existing convention
}
