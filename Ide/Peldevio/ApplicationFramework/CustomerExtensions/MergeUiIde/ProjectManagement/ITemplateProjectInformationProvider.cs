using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement
{
    /// <summary>
    /// Reads the installed template projects (TemplateProjectInformationProvider implements it).
    /// </summary>
    public interface ITemplateProjectInformationProvider
    {
        event EventHandler<TemplateProjectEventArgs> NewTemplateProjectData;
        ITemplateProjectInformation GetTemplateProjectInformation(String zipFileName, Boolean fullInformation);
        IEnumerable<ITemplateProjectInformation> GetTemplateProjects(Boolean fullInformation);
        void PopulateTemplateProjects();
    }
}
