/*
 * Owns a TimerServiceCF, built in the constructor and published in RegisterServices. Stop disposes
 * it, releasing its timers, before the base stop runs.
 */
using System;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.TimerService
{
    public class TimerToolCF : ToolBase
    {
        #region Construct / Destruct / Init

        public TimerToolCF()
        {
            Name = PropertyNames.TimerToolCF;
            m_TimerService = new TimerServiceCF();
        }

        #endregion

        protected override void RegisterServices()
        {
            RegisterService(m_TimerService);
            base.RegisterServices();
        }

        protected override void Stop()
        {
            ((IDisposable) m_TimerService).Dispose();
            base.Stop();
        }

        #region Fields

        private readonly ITimerService m_TimerService;

        #endregion
    }
}
