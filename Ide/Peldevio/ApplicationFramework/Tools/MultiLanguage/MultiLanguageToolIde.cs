/*
 * Registers the multi-language tool with the IDE through a MEF export and declares a dependency on
 * the project manager. Initialization names the tool, registers its features and then registers
 * its services. One lazily created MultiLanguageServiceIde instance backs three service
 * interfaces, so all three resolve to the same object. Build output also uses that instance:
 * GetBuildFiles asks it for the language files of the target platform, and the extended storage
 * interface pairs each non-blank path with the keyboard files folder name. GetBuildFiles depends
 * on RegisterServices having run first, because that is where the lazy field is assigned.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Feature;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Tools.MultiLanguage.Features;
using Peldevio.ApplicationFramework.Tools.MultiLanguage.Private;
using Peldevio.ApplicationFramework.Tools.MultiLanguage.TextID;
using Peldevio.ApplicationFramework.Tools.MultiLanguage.Translation;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    [Export(typeof(ITool))]
    [DependentUponAttribute(typeof(ProjectManager.ProjectManager))]
    public class MultiLanguageToolIde : ToolBaseIde, IAdditionalStorageExtended, IAdditionalStorage
    {
        /// <summary>
        /// This single holder lets the three service registrations and the build-file methods reach
        /// the same instance. It stays null until RegisterServices runs.
        /// </summary>
        private Lazy<IMultiLanguageServiceIde> m_MultiLanguageServiceIdeLazy;

        protected override void Init()
        {
            base.Init();

            Name = "multiLanguageTool";
        }

        protected override void RegisterFeatureAccess()
        {
            RegisterFeatureAccess(new MultiLanguageTextIDsFeature(true));
            RegisterFeatureAccess(new WordWrapAdjustFeature());
            RegisterFeatureAccess(new Features.MultiLanguageSystemTextsFeature(true));
            RegisterFeatureAccess(new Features.MultiLanguageTextIdEnableCheckboxFeature(true));
            RegisterFeatureAccess(new Features.SetLanguageActionFeature(true));
            RegisterFeatureAccess(new Features.MultiLanguageLanguageFeature(true));

            base.RegisterFeatureAccess();
        }

        protected override void RegisterServices()
        {
            // The synchronize service receives a lazy handle to the multi-language service, so it
            // can be built before that service is registered.
            RegisterService(new MultiLanguageInternalSynchronizeService(GetService<IProjectManager>(), GetServiceLazy<IMultiLanguageServiceIde>()));

            // This is assigned before the registrations below, because their factories read it.
            m_MultiLanguageServiceIdeLazy = new Lazy<IMultiLanguageServiceIde>(() => new MultiLanguageServiceIde());

            RegisterServiceLazy<IMultiLanguageServiceIde>(() => m_MultiLanguageServiceIdeLazy.Value);
            RegisterServiceLazy<IMultiLanguageService>(() => m_MultiLanguageServiceIdeLazy.Value);
            RegisterServiceLazy<IMultiLanguageServiceCF>(() => m_MultiLanguageServiceIdeLazy.Value);

            RegisterServiceLazy<ITranslationService>(() => new TranslationService());
            RegisterService<ITextIdService>(new TextIdService(GetService<IProjectManager>(), GetServiceLazy<IMultiLanguageServiceCF>(), GetServiceLazy<IPropertyBinderFactory>()));
            // When the extender provider type service is created lazily, the code-provider
            // extender type is added to it.
            InterceptLazyServiceCreated<Core.Component.Engine.Design.IExtenderProviderTypeService>(extenderProviderTypeService =>
                extenderProviderTypeService.AddExtenderProviderType(typeof(MultiLanguageCodeProviderExtender)));

            base.RegisterServices();
        }

        private const string KeyboardFilesFolderName = "KeyboardFiles";

        protected override string[] GetBuildFiles(string sourcePath, string fileName,
            TargetPlatform buildTarget)
        {
            // The sourcePath and fileName arguments are ignored, so the file list depends only on
            // buildTarget.
            return m_MultiLanguageServiceIdeLazy.Value.GetLanguageBuildFiles(buildTarget).ToArray();
        }

        BuildFileInfo[] IAdditionalStorageExtended.GetBuildFileInfos(string sourcePath, string fileName,
            TargetPlatform buildTarget)
        {
            var paths = GetBuildFiles(sourcePath, fileName, buildTarget);

            // Null or blank paths are dropped, and each remaining path is paired with
            // "KeyboardFiles". For example, two real paths plus one empty string give two
            // BuildFileInfo entries.
            return paths.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => new BuildFileInfo(p, KeyboardFilesFolderName)).ToArray();
        }
    }
}
