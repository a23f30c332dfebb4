/*
 * Fails a build when the detector reports unsupported features in the project file. The check is
 * skipped when the project suppresses such checks or the command line carries the
 * IgnoreUnsupportedFeatures switch. Validate loads the project file into a ProjectDocument, runs
 * the detector, and turns the feature messages and the control messages into warning entries in
 * the error list. Double-clicking any of these entries opens the upgrade assistant. The base
 * class's extra validation hooks are left empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Validation;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector;
using Peldevio.ApplicationFramework.Resources.Texts;
using ProjectDocument = Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectDocument;
using Core.Api.Service;
using Core.Api.GlobalReference;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported;
using Core.Api.ProjectValidation;
using IUpgradeAssistantService = Peldevio.ApplicationFramework.Interfaces.IUpgradeAssistantService;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    [Export(typeof(IProjectValidator))]
    internal class UnsupportedFeaturesValidator : SettingNotSupportedValidatorBase
    {
        private readonly Lazy<IUnsupportedFeaturesDetector> m_unsupportedFeaturesDetector;
        private readonly Lazy<IDocumentIoHelper> m_documentIoHelperService;
        private readonly ILazy<IUpgradeAssistantService> m_upgradeAssistantService;
        private readonly ILazy<ICommandLineService> m_commandLineService;

        /// <summary>
        /// The first five services go to the base class. The remaining ones are asserted non-null
        /// before they are stored.
        /// </summary>
        public UnsupportedFeaturesValidator(ILazy<IGlobalReferenceService> globalReferenceService, ILazy<IErrorListService> errorListService, ILazy<IOutputWindowService> outputWindowService, ILazy<IProjectManager> projectManagerService, ILazy<IMessageBoxServiceIde> messageBoxService, ILazy<IUpgradeAssistantService> upgradeAssistantService, ILazy<ICommandLineService> commandLineService, Lazy<IUnsupportedFeaturesDetector> unsupportedFeaturesDetector, Lazy<IDocumentIoHelper> documentIoHelperService) : base(globalReferenceService, errorListService, outputWindowService, projectManagerService, messageBoxService)
        {
            Assert.IsNotNull(upgradeAssistantService);
            Assert.IsNotNull(unsupportedFeaturesDetector);
            m_unsupportedFeaturesDetector = unsupportedFeaturesDetector;
            Assert.IsNotNull(documentIoHelperService);
            m_documentIoHelperService = documentIoHelperService;
            m_upgradeAssistantService = upgradeAssistantService;
            Assert.IsNotNull(commandLineService);

            m_commandLineService = commandLineService;
        }

        /// <summary>
        /// The null-conditional and the ?? false treat a missing command-line service as if the
        /// switch were absent.
        /// </summary>
        private bool ShouldIgnoreUnsupportedFeatures => m_commandLineService.Value?.CheckSwitch("IgnoreUnsupportedFeatures") ?? false;

        public override bool Validate()
        {
            // Either flag skips loading the file entirely, and validation passes.
            if (ProjectManagerService.Project.SuppressUnsupportedFeatures || ShouldIgnoreUnsupportedFeatures)
                return true;

            // The document is read again from the project's FilePath on every Validate call.
            var projectDocument = new ProjectDocument(m_documentIoHelperService.Value.LoadDocument(ProjectManagerService.Project.FilePath), ProjectManagerService.Project.FilePath);
            var result = m_unsupportedFeaturesDetector.Value.Detect(projectDocument);
            IReadOnlyList<string> messages = GetDetectMessages(result.UnsupportedFeatures);

            // Any message fails validation. For example, zero feature messages and two control
            // messages still return false and add two warnings.
            if (messages.Count > 0 || result.Controls.Count > 0)
            {
                AddToErrorListWindow(messages, result.Controls);
                return false;
            }

            return true;
        }

        protected override void RunExtraValidationSteps(IErrorListService errorListService)
        {
        }

        protected override void UseExtraValidationSteps(IProject project)
        {
        }

        /// <summary>
        /// Maps each feature to its ErrorListMessage and keeps the detector's order. An empty input
        /// gives an empty list, so that side adds no warnings.
        /// </summary>
        private IReadOnlyList<string> GetDetectMessages(IReadOnlyList<IUnsupportedFeature> unsupportedMainWindows)
        {
            var unsupportedMainWindowsList = unsupportedMainWindows;
            return unsupportedMainWindowsList.Select(unsupportedMainWindow => unsupportedMainWindow.ErrorListMessage).ToList();
        }

        private void AddToErrorListWindow(IReadOnlyList<string> listFormsErrors, IReadOnlyList<string> listControlErrors)
        {
            var errorListItems = new List<ErrorListItem>();

            // Feature messages come first, then control messages. Each one gets two spaces and the
            // double-click hint text appended.
            foreach (var error in listFormsErrors.Concat(listControlErrors).Select(error => error + @"  " + TextsIde.DoubleClickToReadMoreAndTakeAction)) {
                // Each item is a Warning with no location data. Its only action is the
                // double-click handler below.
                var errorListItem = new ErrorListItem(ErrorListSeverity.Warning, error, null, null, null, OnErrorListItemDoubleClick);

                ErrorListService.Add(errorListItem);
                errorListItems.Add(errorListItem);
            }
        }

        /// <summary>
        /// The context is ignored, so every entry opens the same upgrade assistant.
        /// </summary>
        private void OnErrorListItemDoubleClick(DoubleClickActionContext context)
        {
            m_upgradeAssistantService.Value.ShowUpgradeAssistant();
        }
    }
}
