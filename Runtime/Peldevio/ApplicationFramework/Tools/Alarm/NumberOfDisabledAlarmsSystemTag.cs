namespace Peldevio.ApplicationFramework.Tools.Alarm
{
  using Core.Api.DataSource;
  using Core.Api.Service;
  using Core.Api.Utilities;
  using Interfaces;
  using Interop.DataSource;
  using Resources.Texts;
  using SystemTag;

  /// <summary>
  /// A system tag that refers to the total number of disabled alarms.
  /// </summary>
  public class NumberOfDisabledAlarmsSystemTag
  {
    private readonly ILazy<ISystemTagServiceCF> systemTagService;

    /// <summary>
    /// Gets the System Tags info of NumberOfDisabledAlarms
    /// </summary>
    public SystemTagInfo NumberOfDisabledAlarmsTagInfo { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="NumberOfDisabledAlarmsSystemTag" /> class.
    /// </summary>
    public NumberOfDisabledAlarmsSystemTag()
      : this(ServiceContainerCF.GetServiceLazy<ISystemTagServiceCF>())
    {
    }

    internal NumberOfDisabledAlarmsSystemTag(ILazy<ISystemTagServiceCF> systemTagService)
    {
      this.systemTagService = systemTagService;
      this.NumberOfDisabledAlarmsTagInfo = new SystemTagInfo(
        TextsCF.SystemTagNumberOfDisabledAlarmsName,
        StringResolver.Resolve("", 62539),
        TextsCF.SystemTagNumberOfDisabledAlarmsDescription,
        TextsCF.SystemTagProjectCategory,
        BEDATATYPE.INT32,
        1,
        AccessRights.Read,
        0);
    }

    internal void UpdateCount(int disabledAlarmsCount)
    {
      this.systemTagService.Value.UpdateSystemTags(this.NumberOfDisabledAlarmsTagInfo, disabledAlarmsCount, false);
    }
  }
}
