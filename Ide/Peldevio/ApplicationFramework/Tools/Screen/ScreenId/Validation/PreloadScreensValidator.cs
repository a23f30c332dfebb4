/*
 * Checks during project validation that at most ten screens are marked to preload at runtime
 * startup. Each screen-designer project item with PreloadAtRuntimeStartup set is counted and
 * reported to the output window. If the total exceeds the limit, a message is written and a
 * compiler error is added to the error list, and validation fails; non-screen items are skipped.
 */
namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenId.Validation
{
    using System.ComponentModel.Composition;
    using Core.Api.GlobalReference;
    using Core.Api.ProjectValidation;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

    /// <summary>
    /// Exported through MEF so the build's validation step can discover this validator among the
    /// IProjectValidator implementations.
    /// </summary>
    [Export(typeof(IProjectValidator))]
    internal sealed class PreloadScreensValidator : ProjectValidatorBase
    {
        /// <summary>
        /// The limit is inclusive: ten preload screens pass and eleven fail.
        /// </summary>
        private const int MaximumNumberOfPreloadScreens = 10;

        /// <summary>
        /// Resolved lazily; the project manager is only accessed when Validate reads Value.
        /// </summary>
        private readonly ILazy<IProjectManager> projectManager;

        /// <summary>
        /// Parameterless constructor used by the export, which pulls all four services from the
        /// service container.
        /// </summary>
        public PreloadScreensValidator()
            : this(
                ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(),
                ServiceContainerCF.GetServiceLazy<IErrorListService>(),
                ServiceContainerCF.GetServiceLazy<IOutputWindowService>(),
                ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PreloadScreensValidator"/> class.
        /// </summary>
        /// <param name="globalReferenceClient">The global reference client.</param>
        /// <param name="errorListService">The error list service.</param>
        /// <param name="outputWindowService">The output window service.</param>
        /// <param name="projectManagerText">The project manager.</param>
        public PreloadScreensValidator(
            ILazy<IGlobalReferenceService> globalReferenceClient,
            ILazy<IErrorListService> errorListService,
            ILazy<IOutputWindowService> outputWindowService,
            ILazy<IProjectManager> projectManagerText)
            : base(globalReferenceClient, errorListService, outputWindowService)
        {
            // Only the lazy wrapper is stored here; the service is resolved later.
            this.projectManager = projectManagerText;
        }

        /// <inheritdoc/>
        public override bool Validate()
        {
            // Every project item is inspected; items that are not screen designer items are
            // skipped inside the loop.
            var screensNoOptimization = this.projectManager.Value.Project.ProjectItems;

            // Despite its name, this counts the screens marked for preload.
            var baseScreen = 0;

            for (var i = 0; i < screensNoOptimization.Length; i++)
            {
                var screen = screensNoOptimization[i] as IScreenDesignerProjectItem;

                if (screen == null)
                {
                    continue;
                }

                if (screen.PreloadAtRuntimeStartup == false)
                {
                    continue;
                }

                baseScreen++;

                // Every preload screen is written to the output window, even when the total stays
                // within the limit.
                var message = string.Format(TextsIde.ScreenIsMarkedAsPreload, screen.Name);

                this.WriteMessageToOutputWindow(message);
            }

            // For example, twelve preload screens produce a message built from 12 and 10 and a
            // false result, while exactly ten return true.
            if (baseScreen > MaximumNumberOfPreloadScreens)
            {
                var message = string.Format(
                    TextsIde.ExceededMaximumOfPreloadScreens,
                    baseScreen,
                    MaximumNumberOfPreloadScreens);

                this.WriteMessageToOutputWindow(message);
                this.ErrorListService.AddNewCompilerError(message, false);

                return false;
            }

            return true;
        }
    }
}
