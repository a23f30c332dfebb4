using Peldevio.ApplicationFramework.Interfaces;
using System;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement
{
    /// <summary>
    /// This class holds all the information that is needed to properly handle a the change event of the 
    /// templates within the solutionexplorer.
    /// </summary>
    public class TemplateProjectEventArgs : EventArgs
    {
        /// <summary>
        /// Default constructor used to initialize the <see cref="TemplateProjectEventArgs"/> members.
        /// </summary>
        /// <param name="templateProjectInformation">Information about the template project that changed.</param>
        public TemplateProjectEventArgs(ITemplateProjectInformation templateProjectInformation)
        {
            // Stored once here; the private setter keeps it fixed for every listener of the event.
            // A null argument is not rejected, so listeners receive null as passed.
            TemplateProjectInformation = templateProjectInformation;
        }

        /// <summary>
        /// <see cref="ITemplateProjectInformation"/> of the template project that changed.
        /// </summary>
        public ITemplateProjectInformation TemplateProjectInformation { get; private set; }
    }
}
