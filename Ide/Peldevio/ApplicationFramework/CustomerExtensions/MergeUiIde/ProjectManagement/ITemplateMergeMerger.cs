using System;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement
{
    /// <summary>
    /// Merges a template project into a project before it is opened.
    /// </summary>
    internal interface ITemplateMergeMerger
    {
        /// <summary>
        /// Merges the template in newProject into targetProject; false when the merge did not complete.
        /// </summary>
        bool Execute(string targetProject, string newProject, Action actionToExecuteBeforeFullMerge = null);
    }
}
