/*
 * Checks a project file before it is opened. It reads the template project GUID the file records,
 * finds an installed, valid template with that GUID, and runs a template merge against that
 * template's zip file. The caller's open callback runs only when these steps succeed. Exceptions
 * from the pre-open steps become an error report to the user and a false result instead of
 * propagating. A project that records no template GUID skips the merge and opens directly, unless
 * the feature that requires a template is activated.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using Core.Api.Feature;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Resources;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Features;

internal class TemplateProjectOpener
{
    private static readonly ILog Log = LogManager.GetLogger(typeof (ProjectFileExtractor));

    private readonly IErrorReporterService errorReporterService;
    private readonly ITemplateProjectInformationProvider templateInformationProvider;
    private readonly ITemplateMergeMerger templateMergeMerger;
    private readonly IProjectFileModifier projectFileModifier;
    private readonly IFeatureSecurityServiceIde fetureSecurityService;

    public TemplateProjectOpener(IProjectFileModifier projectFileModifier, IErrorReporterService errorReporterService, ITemplateProjectInformationProvider templateInformationProvider, ITemplateMergeMerger templateMergeMerger, IFeatureSecurityServiceIde fetureSecurityService)
    {
        this.projectFileModifier = projectFileModifier;
        this.errorReporterService = errorReporterService;
        this.templateInformationProvider = templateInformationProvider;
        this.templateMergeMerger = templateMergeMerger;
        this.fetureSecurityService = fetureSecurityService;
    }

    /// <summary>
    /// Wires the concrete file modifier, information provider and merge runner, and takes the error
    /// reporter and feature security service from the service container.
    /// </summary>
    public TemplateProjectOpener()
        : this(new ProjectFileModifier(new FileInfoFactory(), new ProjectFileExtractor()), ServiceContainerCF.GetService<IErrorReporterService>(), new TemplateProjectInformationProvider(),
               new TemplateMergeRunner(), ServiceContainerCF.GetService<IFeatureSecurityServiceIde>())
    {
    }

    /// <summary>
    /// Returns false without calling openProjectFunc when any pre-open step throws; otherwise
    /// returns whatever openProjectFunc returns for the same filename. hideMergeBox is only handed
    /// through to the merger.
    /// </summary>
    public bool TryOpenProject(string filename, Func<string, bool> openProjectFunc, Action hideMergeBox = null)
    {
        try
        {
            DoPreOpenMergeSteps(filename, hideMergeBox);
        }
        catch (TemplateProjectOpenException mfe)
        {
            // An exception built with a null message, as thrown when the merge returns false,
            // fails the open without showing anything.
            if (mfe.ShouldReport == true)
            {
                NotifyUserOfError(mfe.Message);
            }

            return false;
        }
        catch (IOException)
        {
            NotifyUserOfError(string.Format(MergeUiTextsIde.TemplateProjectOpen_OpenFileError, filename));
            return false;
        }
        catch (XmlException)
        {
            NotifyUserOfError(string.Format(MergeUiTextsIde.TemplateProjectOpen_XmlError, filename));
            return false;
        }
        catch (FormatException fe)
        {
            // Format, null-reference and all other unexpected exceptions are logged and reported
            // with the XML error text; IO and XML exceptions are reported without logging.
            Log.Error("TemplateProjectOpen.TryOpen", fe);
            NotifyUserOfError(string.Format(MergeUiTextsIde.TemplateProjectOpen_XmlError, filename));
            return false;
        }
        catch (NullReferenceException e)
        {
            Log.Error("TemplateProjectOpen.TryOpen", e);
            NotifyUserOfError(string.Format(MergeUiTextsIde.TemplateProjectOpen_XmlError, filename));
            return false;
        }
        catch (Exception e)
        {
            Log.Error("TemplateProjectOpen.TryOpen", e);
            NotifyUserOfError(string.Format(MergeUiTextsIde.TemplateProjectOpen_XmlError, filename));
            return false;
        }

        return openProjectFunc(filename);
    }

    private void DoPreOpenMergeSteps(string filename, Action hideMergeBox)
    {
        // Item1 of the returned project information is the GUID of the template the project was
        // created from.
        var projectGuid = projectFileModifier.GetProjectInformation(filename).Item1;

        // Guid.Empty means the project records no template, so there is nothing to merge.
        if (projectGuid == Guid.Empty)
        {
            if (fetureSecurityService.IsActivated<OpenProjectRequiresTemplateFeature>())
            {
                throw new TemplateProjectOpenException(
                    string.Format(
                        MergeUiTextsIde.TemplateProjectOpen_DoPreOpenMergeSteps_Project_cannot_be_opened_without_template_project,
                        Path.GetFileNameWithoutExtension(filename)));
            }
            return;
        }

        // Uses the first installed template whose GUID matches and that is marked valid; a
        // matching but invalid template counts as not installed.
        var templateInformation = templateInformationProvider.GetTemplateProjects(false).FirstOrDefault(td => td.ProjectGuid == projectGuid && td.IsValidProject);

        if (templateInformation == null)
        {
            throw new TemplateProjectOpenException(string.Format(
                MergeUiTextsIde.TemplateProjectOpen_TemplateNotInstalled,
                Path.GetFileNameWithoutExtension(filename)));
        }

        // A merge that returns false aborts the open with a null message, so no error is shown.
        if (!templateMergeMerger.Execute(filename, templateInformation.ZipFileName, hideMergeBox))
        {
            throw new TemplateProjectOpenException(null);
        }
    }

    private void NotifyUserOfError(string message)
    {
        errorReporterService.ReportAndShow(message);
    }

    /// <summary>
    /// ShouldReport is true exactly when a non-null message was passed, which lets a null message
    /// signal a failure that TryOpenProject does not display.
    /// </summary>
    private class TemplateProjectOpenException : Exception
    {
        private readonly bool displayMessage;

        public TemplateProjectOpenException(string displayMessage, Exception innerException = null)
            : base(displayMessage, innerException)
        {
            this.displayMessage = displayMessage != null;
        }

        public bool ShouldReport
        {
            get { return displayMessage; }
        }
    }
}
