/*
 * Adds template-authoring behavior to the IDE, but only while the integrator setup tool reports
 * template author mode. RegisterFeatureAccess, Init and RegisterViews call their base first and
 * then stop early outside that mode. Inside it they register features, swap several services for
 * integrator versions, enable public/private designer features, register encryption strategies,
 * hook project manager events and add ribbon items. When a project item is added or loaded, or a
 * project is opened, the event handlers check which features are activated before acting.
 * GetBuildFiles and RuntimeTools add the runtime tool assemblies to a build. RegisterServices runs
 * in every mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Features.DesignerItemBase;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Controls.Expressions.Features;
using Peldevio.ApplicationFramework.Controls.Features;
using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorCommon;
using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorCommon.Features;
using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorCommon.TemplateGenerator;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Features;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Themes;
using Core.Api.RibbonView;
using Peldevio.ApplicationFramework.Tools.Brand;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.Expressions;
using Peldevio.ApplicationFramework.Tools.MessageLibrary;
using Peldevio.ApplicationFramework.Tools.MessageLibrary.Features;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using Peldevio.ApplicationFramework.Tools.RegistryAccess;
using Peldevio.ApplicationFramework.Tools.Ribbon;
using Peldevio.ApplicationFramework.Tools.Screen;
using Peldevio.ApplicationFramework.Tools.Security;
using Peldevio.ApplicationFramework.Tools.Security.Feature;
using Peldevio.ApplicationFramework.Tools.Serialization;
using Core.Api.Application;
using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.Platform;
using Core.Api.RuntimeControl;
using Core.Api.Tools;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools;
using Peldevio.ApplicationFramework.Common.WindowManagement;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSetup.Tools
{
    [PeldevioTool, Export(typeof(IRuntimeToolProvider)), DependentUpon(typeof(DesignerViewControlToolIde), typeof(RibbonTool), typeof(ObjectSerializationTool), typeof(RegistryToolIde), typeof(PropertySheetTool), typeof(ScreenManagerIdeTool), typeof(OpcClientToolIde), typeof(SecurityManagerToolIde), typeof(iXIntegratorSetupToolIde), typeof(TextLibraryTool), typeof(ExpressionsTool), typeof(BrandToolIde))]
    public sealed partial class IntegratorTemplateToolIde : ToolBaseIde, IRuntimeToolProvider, IRecentProjectListRegistryKeyProviderService
    {
        /// <summary>
        /// Lazy wrappers, so each service is resolved only when its Value is first read, not when
        /// the tool is constructed.
        /// </summary>
        private readonly ILazy<IFeatureSecurityServiceIde> _featureSecurityServiceIde;
        private readonly ILazy<IProjectManager> _projectManager;
        private readonly ILazy<IRibbonViewService> _ribbonViewService;

        /// <summary>
        /// Default path used by the Export: pulls each service lazily from the container. The other
        /// constructor lets callers supply the wrappers directly.
        /// </summary>
        public IntegratorTemplateToolIde()
            : this(GetServiceLazy<IFeatureSecurityServiceIde>(), GetServiceLazy<IProjectManager>(), GetServiceLazy<IRibbonViewService>())
        {
        }

        public IntegratorTemplateToolIde(ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde, ILazy<IProjectManager> projectManager, ILazy<IRibbonViewService> ribbonViewService)
        {
            _featureSecurityServiceIde = featureSecurityServiceIde;
            _projectManager = projectManager;
            _ribbonViewService = ribbonViewService;
        }

        /// <summary>
        /// Read from the setup tool's singleton on every access rather than cached, so each
        /// override sees the mode as it is at call time.
        /// </summary>
        private bool IsInTemplateAuthorMode
        {
            get
            {
                return iXIntegratorSetupToolIde.Instance.IsInTemplateAuthorMode;
            }
        }

        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();

            if (!IsInTemplateAuthorMode)
            {
                return;
            }

            // The event handlers later check whether PrivateRecipeFeature and
            // TemplateProjectRibbonBackgroundFeature are activated. Because they are registered
            // only here, the handlers do nothing in other modes.
            RegisterFeatureAccess(new PrivateRecipeFeature(true));
            RegisterFeatureAccess(new TemplateProjectRibbonBackgroundFeature(true));
            RegisterNonPrivateRecipeRelatedServices();
            EnableDesignerRibbonItems();
        }

        protected override void Init()
        {
            base.Init();

            if (!IsInTemplateAuthorMode)
            {
                return;
            }

            // Three strategies are registered, one each for design-time XML, C# serialization and
            // runtime XML encryption.
            var encryptionStrategyFactory = GetService<IEncryptionStrategyFactory>();

            encryptionStrategyFactory.RegisterEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(new XmlEncryptionStrategyDesigntime());
            encryptionStrategyFactory.RegisterEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(new CSharpEncryptionStrategy());
            encryptionStrategyFactory.RegisterEncryptionStrategy<IXmlEncryptionStrategyRuntime>(new XmlEncryptionStrategyRuntime());

            // One handler serves both added and loaded items, so extensions are applied whether an
            // item is new or read from disk.
            _projectManager.Value.ProjectItemAdded += AddExtensionsEvent;
            _projectManager.Value.ProjectItemLoaded += AddExtensionsEvent;
            _projectManager.Value.ProjectOpened += ProjectOpenedEvent;
        }

        protected override void RegisterViews(ILazy<IRegionManager> regionManager)
        {
            base.RegisterViews(regionManager);

            if (!IsInTemplateAuthorMode)
            {
                return;
            }

            _ribbonViewService.Value.AddRibbonItem(new TemplateGeneratorRibbonItem());
            _ribbonViewService.Value.AddRibbonItem(new LaunchExtensionModeRibbonItem());
        }

        /// <summary>
        /// Outside template author mode this returns an empty array. Inside it, the result is the
        /// location of each runtime tool's assembly plus the files that tool references.
        /// </summary>
        protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            var buildFiles = new List<string>();

            if (!IsInTemplateAuthorMode)
            {
                return buildFiles.ToArray();
            }

            // RuntimeTools is already empty outside the mode, so the early return above mainly
            // skips the IFileLocationService lookup.
            buildFiles.AddRange(RuntimeTools.Select(tool => tool.Assembly.Location));

            var fileLocationService = GetService<IFileLocationService>();

            var additionalFiles = RuntimeTools.SelectMany(tool => fileLocationService.GetReferencedFilePaths(tool)).ToArray();

            buildFiles.AddRange(additionalFiles);

            // Distinct removes repeated paths. For example, if a referenced path equals the
            // assembly location of SerializationTool, that path appears once.
            return buildFiles.Distinct().ToArray();
        }

        private void AddExtensionsEvent(object sender, ProjectItemFactoryEventArgs e)
        {
            // Extensions are added only when PrivateRecipeFeature is activated, and that feature
            // is registered only in template author mode.
            if (!_featureSecurityServiceIde.Value.IsActivated<PrivateRecipeFeature>())
            {
                return;
            }

            AddExtensions(e);
        }

        private void ProjectOpenedEvent(object sender, EventArgs e)
        {
            if (_featureSecurityServiceIde.Value.IsActivated<TemplateProjectRibbonBackgroundFeature>())
            {
                // Replaces the ribbon background resource key for the whole IDE theme, not only
                // for this project.
                ThemeIde.RibbonBackgroundKey = new ComponentResourceKey(typeof(ThemeIde), "IntegratorBackground");
            }

            // The predicate accepts every project, so the generator property page applies to any
            // opened project. It is registered again on each ProjectOpened.
            _projectManager.Value.Project.RegisterDynamicPropertyPage(new DynamicPropertyPageInfoSource<IProject>(project => true, Strings.GeneratorCaption, "TemplatePackage.ico", false));
        }

        protected override void RegisterServices()
        {
            // Unlike the other registrations, this one has no mode check, so the generation
            // service is available in every mode.
            RegisterService<ICompressedTemplateProjectGenerationService>(new CompressedTemplateProjectGenerationService());
        }

        private void RegisterNonPrivateRecipeRelatedServices()
        {
            // Replacing the provider with this tool means RegistrySubKey below decides where the
            // recent project list is stored.
            ReplaceService<IBrandServiceIde>(new IntegratorBrandToolIde());
            // Lazy replacement: the property sheet service is constructed only on its first
            // request.
            ReplaceServiceLazy<IPropertySheetService>(() => new TemplateMergePropertySheetService());
            ReplaceService<IRecentProjectListRegistryKeyProviderService>(this);
        }

        private void EnableDesignerRibbonItems()
        {
            _featureSecurityServiceIde.Value.Enable<TagsPublicColumnFeature>();
            _featureSecurityServiceIde.Value.Enable<ScreensPublicMenuFeature>();
            _featureSecurityServiceIde.Value.Enable<TextLibraryGroupPublicPrivateFeature>();
            _featureSecurityServiceIde.Value.Enable<ExpressionsPublicPrivateFeature>();
            _featureSecurityServiceIde.Value.Enable<SecurityPublicColumnFeature>();
            _featureSecurityServiceIde.Value.Enable<AdminProjectScreenTemplateFeature>();
            _featureSecurityServiceIde.Value.Enable<ProjectScreenTemplateFeature>();
            _featureSecurityServiceIde.Value.Enable<ControllersPublicColumnFeature>();
        }

        /// <summary>
        /// An iterator, so the mode check runs each time the sequence is enumerated, not when the
        /// property is read. In template author mode it yields exactly one type.
        /// </summary>
        public IEnumerable<Type> RuntimeTools
        {
            get
            {
                if (!IsInTemplateAuthorMode)
                {
                    yield break;
                }

                yield return typeof(SerializationTool);
            }
        }

        /// <summary>
        /// A fixed sub key name, used once this tool has replaced
        /// IRecentProjectListRegistryKeyProviderService.
        /// </summary>
        public string RegistrySubKey
        {
            get
            {
                return "RecentProjectsRegistryKey";
            }
        }
    }
}
