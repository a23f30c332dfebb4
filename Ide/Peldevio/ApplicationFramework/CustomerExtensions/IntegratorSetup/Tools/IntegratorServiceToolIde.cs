/*
 * Switches the designer into integrator service-tool behaviour, but only when the integrator setup
 * tool reports service-tool mode, a check made at the start of both overrides. During
 * feature-access registration it appends a shell marker to the process command-line arguments and
 * replaces the brand, UI bootstrapper and project-open services with integrator variants. During
 * Init it registers designtime XML and C# serialization encryption strategies with the encryption
 * strategy factory. Both services are held as lazy handles, either resolved from the service
 * container by the parameterless constructor or injected, and are dereferenced only inside the
 * mode-gated paths.
 */
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorServiceTool;
using Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.Designer.Editor.Private;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
using Peldevio.ApplicationFramework.Tools.SystemTag;
using Peldevio.ApplicationFramework.Tools.Backlight;
using Peldevio.ApplicationFramework.Tools.ProjectSupport;
using Peldevio.ApplicationFramework.Tools.Run;
using Peldevio.ApplicationFramework.Tools.DateTimeEdit;
using Peldevio.ApplicationFramework.Tools.Network;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;
using Peldevio.ApplicationFramework.Tools.TypeList;
using Peldevio.ApplicationFramework.Tools.ComponentLibrary;
using Peldevio.ApplicationFramework.Tools.NavigationManager;
using Peldevio.ApplicationFramework.Tools.Ribbon;
using Peldevio.ApplicationFramework.Tools.RegistryAccess;
using Peldevio.ApplicationFramework.Tools.Serialization;
using Peldevio.ApplicationFramework.Tools.Security;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.Screen;
using Peldevio.ApplicationFramework.Tools.Script;
using Peldevio.ApplicationFramework.Tools.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Features;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement;
using Peldevio.ApplicationFramework.Tools.MessageLibrary;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Peldevio.ApplicationFramework.Tools.Brand;
using Peldevio.ApplicationFramework.Tools.WelcomeScreen;
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Tools;
using System.Linq;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSetup.Tools;

/// <summary>
/// The Service tool for the Integrator. This tool by itself does not add any
/// commands or custom behavior to the designer. Its primary function is to provide
/// several Peldevio-specific services that are used by the Integrator UI tools.
/// </summary>
[PeldevioTool]
[DependentUpon(typeof(CreateNewProjectWizardTool),
    typeof(PropertySheetTool),
    typeof(ProjectManager),
    typeof(DesignerViewControlToolIde),
    typeof(DefaultEditorRegistrationTool),
    typeof(ScreenDesignerEditorRegistrationTool),
    typeof(SystemTagToolIde),
    typeof(BacklightDesignTool),
    typeof(ProjectDesignTool),
    typeof(RunDesignTool),
    typeof(DateTimeEditDesignTool),
    typeof(NetworkToolIde),
    typeof(MultiLanguageToolIde),
    typeof(TypeListTool),
    typeof(ComponentLibraryTool),
    typeof(NavigationManagerTool),
    typeof(RibbonTool),
    typeof(RegistryToolIde),
    typeof(ObjectSerializationTool),
    typeof(SecurityManagerToolIde),
    typeof(OpcClientToolIde),
    typeof(ScreenManagerIdeTool),
    typeof(ScriptTool),
    typeof(DesignerConfigurationTool),
    typeof(iXIntegratorSetupToolIde),
    typeof(InformationDesignerImportAllowedToolIde),
    typeof(TextLibraryTool),
    typeof(AlarmServerTool),
    typeof(BrandToolIde),
    typeof(WelcomeScreenTool))]
public sealed class IntegratorServiceToolIde : ToolBaseIde
{
    /// <summary>
    /// Lazy handle, so the factory is resolved only when Init runs in service-tool mode.
    /// </summary>
    private readonly ILazy<IEncryptionStrategyFactory> _encryptionStrategyFactory;
    /// <summary>
    /// Lazy handle, resolved only when the command line is prepared in service-tool mode.
    /// </summary>
    private readonly ILazy<ICommandLineService> _commandLineService;
    /// <summary>
    /// Re-read from the setup tool's singleton on every access rather than cached, so each override
    /// sees the current mode.
    /// </summary>
    private bool IsInIntegratorShell => iXIntegratorSetupToolIde.Instance.IsInServiceToolMode;

    /// <summary>
    /// Creates the tool.
    /// </summary>
    public IntegratorServiceToolIde()
        :
    this(ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>(),
        ServiceContainerCF.GetServiceLazy<ICommandLineService>())
    {
    }

    /// <summary>
    /// Creates the tool.
    /// </summary>
    public IntegratorServiceToolIde(ILazy<IEncryptionStrategyFactory> encryptionStrategyFactory, ILazy<ICommandLineService> commandLineService)
    {
        // No null check; a null handle would fail only at its first Value access inside a
        // mode-gated path.
        _encryptionStrategyFactory = encryptionStrategyFactory;
        _commandLineService = commandLineService;
    }

    /// <inheritdoc/>
    protected override void RegisterFeatureAccess()
    {
        // Base registration runs in every mode; the early return below leaves the default services
        // untouched outside service-tool mode.
        base.RegisterFeatureAccess();

        if (!IsInIntegratorShell)
        {
            return;
        }

        // The marker argument is added before the service replacements below are made.
        PrepareCommandLine();
        RemoveIncompatibelFeatureAccess();
    }

    /// <inheritdoc/>
    protected override void Init()
    {
        // Base initialisation runs whether or not the integrator shell is active.
        base.Init();

        if (!IsInIntegratorShell)
        {
            return;
        }

        // Each strategy is registered under the interface given as the type argument, so consumers
        // resolve it by that interface.
        _encryptionStrategyFactory.Value.RegisterEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(new XmlEncryptionStrategyDesigntime());
        _encryptionStrategyFactory.Value.RegisterEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(new CSharpEncryptionStrategy());
    }

    private void PrepareCommandLine()
    {
        // Copies the arguments into a list because the array returned by the service cannot grow.
        var commandLine = _commandLineService.Value.Arguments.ToList();

        // Appended at the end and without a duplicate check, so ["a"] becomes ["a",
        // "ShellVersion:g3"], and a second call would add the marker again.
        commandLine.Add("ShellVersion:g3");
        // The whole array is assigned back through the setter, since only the local copy was
        // changed.
        _commandLineService.Value.Arguments = commandLine.ToArray();
    }

    /// <summary>
    /// The brand and bootstrapper replacements are constructed immediately, while the project-open
    /// service is registered as a factory, so its instance is built only when it is first resolved.
    /// </summary>
    private void RemoveIncompatibelFeatureAccess()
    {
        // apply new service instances
        ReplaceService<IBrandServiceIde>(new IntegratorBrandToolIde());
        ReplaceService<IUiBootstrapperService>(new ServiceToolUiBootstrapperService());
        ReplaceServiceLazy<IProjectManagerOpenService>(() => new TemplateMergeProjectManagerOpenService());
    }
}
