/*
 * Root designer for a Scheduler component. Once loading completes, it creates a single
 * SchedulerManager bound to the scheduler and the designer host. It also builds new or copied
 * SchedulerJob objects, naming them through the designer's naming services.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Scheduler
{
    /// <summary>
    /// The Scheduler Designer
    /// </summary>
    public class SchedulerRootDesigner : DesignerBase
    {
        #region private

        private static readonly ILog _logger = LogManager.GetLogger(typeof(SchedulerRootDesigner));

        private SchedulerManager _manager;

        #endregion

        #region Constructor

        /// <summary>
        /// Class constructor
        /// </summary>
        public SchedulerRootDesigner()
            : base(typeof(SchedulerDesignerView))
        {
        }

        /// <summary>
        /// The manager takes the Scheduler component and the designer host, so it is built here,
        /// once loading has completed.
        /// </summary>
        protected override void LoadCompleted()
        {
            CreateManager();
        }
        #endregion

        #region Public

        /// <summary>
        /// Gets the Scheduler.
        /// </summary>
        /// <value>The Scheduler.</value>
        public Scheduler Scheduler
        {
            // A direct cast, which throws InvalidCastException if the designed component is not a
            // Scheduler.
            get { return (Scheduler)Component; }
        }
        #endregion

        #region Private

        private SchedulerManager CreateManager()
        {
            // Created at most once per designer; later calls return the same instance.
            if (_manager == null)
            {
                _manager = new SchedulerManager(Scheduler, GetDesignerHost());
            }

            return _manager;
        }

        #endregion

        #region Internal
        internal SchedulerJob GetSchedulerJob()
        {
            var job = new SchedulerJob();
            // The name comes from CreateName for the SchedulerJob type. The job is not added to
            // any container here.
            var name = CreateName(typeof(SchedulerJob));
            job.Name = name;
            return job;
        }


        internal ISchedulerJob GetSchedulerJob(ISchedulerJob mathBlock)
        {
            var newMathBlock = new SchedulerJob();

            // Schedule settings are copied field by field. The data connection and the name are
            // derived rather than copied as they are.
            newMathBlock.Duration = mathBlock.Duration;
            newMathBlock.JobIsActivated = mathBlock.JobIsActivated;
            newMathBlock.Period = mathBlock.Period;
            newMathBlock.Start = mathBlock.Start;
            newMathBlock.StartDate = mathBlock.StartDate;
            newMathBlock.StartTime = mathBlock.StartTime;
            newMathBlock.StopDate = mathBlock.StopDate;
            newMathBlock.StopTime = mathBlock.StopTime;

            newMathBlock.DataConnection = GetNextDataConnectionString(mathBlock.DataConnection);

            var nameService = GetNameCreationService();
            // The name creation service derives the new name from the source job's name against
            // the host container.
            newMathBlock.Name = nameService.CreateName(DesignerHost.Container, mathBlock.Name);

            return newMathBlock;
        }

        #endregion
    }
}
