/*
 * The IDE side of the time information tool: it extends TimeInformationToolCF, is exported through
 * MEF as a tool and declares a dependency on the system tag tool. On Init it names itself and
 * registers eight date and time tag infos from the base class with the IDE system tag service,
 * which it looks up once and caches.
 */
using System.ComponentModel.Composition;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.SystemTag;


namespace Peldevio.ApplicationFramework.Tools.TimeInformation
{
    [Export(typeof(ITool))]
    [DependentUpon(typeof(SystemTagToolIde))]
    public class TimeInformationToolIde : TimeInformationToolCF
    {
        #region Fields

        private ISystemTagServiceIde systemTagService;

        #endregion

        #region Properties

        private ISystemTagServiceIde SystemTagService
        {
            get
            {
                // The lookup runs on first access; if GetService returns null, it is repeated on
                // the next access.
                if (this.systemTagService == null)
                {
                    this.systemTagService = this.GetService<ISystemTagServiceIde>();
                }

                return this.systemTagService;
            }
        }

        #endregion

        #region Methods

        protected override void Init()
        {
            // The base Init runs first, so the tag infos it inherits are in place before they are
            // registered.
            base.Init();
            this.Name = "TimeInformation";
            SystemTagService.Register(DayOfWeekDateTagInfo);
            SystemTagService.Register(SecondTimeTagInfo);
            SystemTagService.Register(MonthDateTagInfo);
            SystemTagService.Register(DateTimeTagInfo);
            SystemTagService.Register(YearDateTagInfo);
            SystemTagService.Register(MinuteTimeTagInfo);
            SystemTagService.Register(HourTimeTagInfo);
            SystemTagService.Register(DayDateTagInfo);
        }

        #endregion
    }
}
