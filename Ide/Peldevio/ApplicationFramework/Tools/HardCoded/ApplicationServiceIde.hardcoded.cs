/*
 * Extends the application service for the IDE. Once initialized, it listens for closed progress
 * dialogs, for builds that complete, fail or are canceled, and for stopped projects. It answers
 * each of these by passing FireUserIdle to PeldevioApplication.InvokeAsynchronous. On shutdown it
 * raises its own ShuttingDownApplication event before the base shutdown runs.
 */
using System;
using Core.Api.Service;
using HardCoded.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Tools.HardCoded
{
    public class ApplicationServiceIde : ApplicationService, IApplicationServiceIde
    {
        protected override void Initialize()
        {
            base.Initialize();

            ServiceContainerCF.GetService<IInformationProgressService>().ProgressClosed += OnAnyBuildFinished;

            var buildSvc = ServiceContainerCF.GetService<IBuildService>();
            buildSvc.BuildCompleted += OnAnyBuildFinished;
            buildSvc.BuildFailed += OnAnyBuildFinished;
            buildSvc.BuildCanceled += OnAnyBuildFinished;

            // The lambda discards the ProjectStopped arguments so it can reuse the parameterless
            // overload.
            ServiceContainerCF.GetService<IProjectManager>().ProjectStopped += (o, e) => OnAnyBuildFinished();
        }

        /// <summary>
        /// Matches the (sender, EventArgs) handler shape, so this one method group can be attached
        /// to the progress and build events.
        /// </summary>
        private void OnAnyBuildFinished(object sender, EventArgs e) => OnAnyBuildFinished();

        private void OnAnyBuildFinished()
        {
            PeldevioApplication.InvokeAsynchronous(FireUserIdle);
        }

        protected override void ShuttingDown()
        {
            // ShuttingDownApplication listeners are notified before base.ShuttingDown runs.
            FireShuttingDown();
            base.ShuttingDown();
        }

        private event EventHandler ShuttingDownApplication;

        /// <summary>
        /// This is an explicit implementation, so subscribers must go through
        /// IApplicationServiceIde; add and remove forward to the private event.
        /// </summary>
        event EventHandler IApplicationServiceIde.ShuttingDownApplication
        {
            add { ShuttingDownApplication += value; }
            remove { ShuttingDownApplication -= value; }
        }

        protected virtual void FireShuttingDown()
        {
            // The sender passed is null, not this, and nothing is raised when there are no
            // subscribers.
            ShuttingDownApplication?.Invoke(null, EventArgs.Empty);
        }
    }
}
