/*
 * Opens a project by passing the file name and the caller's core open logic to a new
 * TemplateProjectOpener, and raises ProjectWillBeReopened whenever that opener invokes the reopen
 * callback.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;



namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement
{
    public class TemplateMergeProjectManagerOpenService : IProjectManagerOpenService
    {
        public bool OpenProject(string projectfilename, Func<string, bool> coreOpenLogic)
        {
            // A fresh opener per call, so no opener state carries between opens.
            TemplateProjectOpener projectOpener = new TemplateProjectOpener();
            return projectOpener.TryOpenProject(projectfilename, coreOpenLogic, OnProjectReopening);
        }

        public event EventHandler ProjectWillBeReopened;

        private void OnProjectWillBeReopened()
        {
            // Handlers receive null event arguments, not EventArgs.Empty.
            ProjectWillBeReopened?.Invoke(this, null);
        }

        private void OnProjectReopening()
        {
            OnProjectWillBeReopened();
        }
    }
}
