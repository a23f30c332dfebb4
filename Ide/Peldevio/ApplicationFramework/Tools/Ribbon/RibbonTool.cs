/*
 * Hosts the IDE ribbon as a tool. At registration it publishes itself as IRibbonService, adds a
 * RibbonContextProviderService and enables several project, debug, server and update features.
 * Init then adds an attribute-based context provider to that service. The ribbon control is only
 * built when IRibbonService.CreateRibbon is called, and ShowDefaultTab, IsHomeTabSelected,
 * RibbonUpdateContentEnabled and AddResourceDictionary all read m_MainRibbon, so they need that
 * call first. Stop writes the quick access toolbar layout into RibbonOptions before the base
 * shutdown.
 */
using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Common.Features.Ribbon;
using Peldevio.ApplicationFramework.Common.Ribbon;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Controls.Ribbon;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Peldevio.ApplicationFramework.Tools.Bindings;
using Peldevio.ApplicationFramework.Tools.Brand;
using Peldevio.ApplicationFramework.Tools.Commands;
using Peldevio.ApplicationFramework.Tools.Help;
using Peldevio.ApplicationFramework.Tools.Toolbox;
using Peldevio.ApplicationFramework.Tools.TypeList;
using Peldevio.ApplicationFramework.Tools.TypeReference;
using Peldevio.ApplicationFramework.Tools.WindowManager;
using System.ComponentModel.Design;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.Ribbon
{
  [PeldevioTool]
  [DependentUpon(typeof(TypeListTool),
                 typeof(ReflectionOnlyTool),
                 typeof(WindowManager.WindowManager),
                 typeof(BrandToolIde),
                 typeof(BindingToolIde),
                 typeof(HelpTool),
                 typeof(CommandTool),
                 typeof(ToolboxTool))]
  public partial class RibbonTool : ToolBaseIde, IRibbonService
  {

    #region Fields

    /// <summary>
    /// Set together with m_MainRibbon in CreateRibbon; stays null until then.
    /// </summary>
    private RibbonContextManager m_ribbonContextManager;
    /// <summary>
    /// Null until CreateRibbon runs; SaveRibbonLayout checks for null, but the protected members
    /// below do not.
    /// </summary>
    private RibbonControl m_MainRibbon;

    #endregion


    #region Services

    protected override void RegisterServices()
    {
      base.RegisterServices();

      // The tool serves IRibbonService itself, and each interface member forwards to a protected
      // virtual member below.
      RegisterService<IRibbonService>(this);
      RegisterService<IRibbonContextProviderService>(new RibbonContextProviderService());
    }

    protected override void RegisterFeatureAccess()
    {
      base.RegisterFeatureAccess();

      RegisterFeatureAccess(new NewProjectFeature(isEnabled: true));
      RegisterFeatureAccess(new OpenProjectFeature(isEnabled: true));
      RegisterFeatureAccess(new CloseProjectFeature(isEnabled: true));
      RegisterFeatureAccess(new ShowRecentProjectsFeature(isEnabled: true));
      RegisterFeatureAccess(new DebugProjectFeature(isEnabled: true));

      RegisterFeatureAccess(new UploadFromTargetFeature(isEnabled: true));

      RegisterFeatureAccess(new WebServerFeature(isEnabled: true));

      RegisterFeatureAccess(new OpcUaFeature(isEnabled: true));

      RegisterFeatureAccess(new UpdateSoftwareFeature(isEnabled: true));

    }
    
    #endregion

    #region Lifecycle Members

    protected override void Init()
    {
      base.Init();

      Name = "Ribbon";

      // Uses the provider service registered in RegisterServices, which Init reaches through
      // GetService.
      GetService<IRibbonContextProviderService>().AddProvider(new RibbonAttributeContextProvider());
    }

    protected override void Stop()
    {
      // Saving exits quietly if the ribbon was never created, so Stop also works when CreateRibbon
      // was never called.
      SaveRibbonLayout();

      base.Stop();
    }

    /// <summary>
    /// Stores nothing if any link in the chain is missing: the ribbon, the options service or the
    /// RibbonOptions instance.
    /// </summary>
    private void SaveRibbonLayout()
    {
      if (m_MainRibbon == null)
        return;

      // Null means no options service is available, and the layout is then dropped rather than
      // raising an error.
      IIDEOptionsService ideOptionsService = ServiceContainerCF.GetServiceSafe<IIDEOptionsService>();
      if (ideOptionsService == null)
        return;

      RibbonOptions ribbonOptions = ideOptionsService.GetOption<RibbonOptions>();
      if (ribbonOptions == null)
        return;

      ribbonOptions.QuickAccessToolbarLayout = m_MainRibbon.SaveQuickAccessToolbarElements();
    }

    #endregion

    #region Public Members

    protected virtual void ShowDefaultTab()
    {
      var ribbonContextProvider = GetService<IRibbonContextProviderService>();

      // With no selection service or no primary selection, the current tab is left as it is.
      if (selectionService is null || selectionService.PrimarySelection is null)
        return;

      string defaultRibbonContext = ribbonContextProvider.GetDefaultRibbonContext(selectionService.PrimarySelection);

      // An empty context from the providers also leaves the tab unchanged.
      if (string.IsNullOrEmpty(defaultRibbonContext))
        return;

      m_MainRibbon.SelectRibbonTab(defaultRibbonContext);
    }

    protected virtual bool IsHomeTabSelected()
    {
      return m_MainRibbon.IsHomeTabSelected;
    }

    protected virtual bool RibbonUpdateContentEnabled
    {
      get => m_MainRibbon.IsUpdateContentEnabled;
      set => m_MainRibbon.IsUpdateContentEnabled = value;
    }

    protected virtual void AddResourceDictionary(ResourceDictionary resourceDictionary)
    {
      m_MainRibbon.Resources.MergedDictionaries.Add(resourceDictionary);
    }

    #endregion

    #region Private Members

    /// <summary>
    /// Caches the service the first time a lookup returns non-null; until then every access queries
    /// the container again.
    /// </summary>
    private IGlobalSelectionService selectionService
    {
      get
      {
        if (m_globalSelectionService is null)
          m_globalSelectionService = ServiceContainerCF.GetServiceSafe<IGlobalSelectionService>();

        return m_globalSelectionService;
      }
    }

    #endregion

    #region IRibbonService

    void IRibbonService.ShowDefaultTab() => ShowDefaultTab();    
    bool IRibbonService.IsHomeTabSelected() => IsHomeTabSelected();

    bool IRibbonService.RibbonUpdateContentEnabled
    {
      get => RibbonUpdateContentEnabled;
      set => RibbonUpdateContentEnabled = value;
    }

    void IRibbonService.AddResourceDictionary(ResourceDictionary resourceDictionary)
    {
      AddResourceDictionary(resourceDictionary);
    }

    void IRibbonService.CreateRibbon()
    {
      CreateRibbon();
    }

    /// <summary>
    /// A second call returns at once, so only one ribbon window and one context manager are ever
    /// created.
    /// </summary>
    private void CreateRibbon()
    {
      if (m_MainRibbon != null)
        return;

      m_MainRibbon = new RibbonControl();

      // The window is created with an empty title string.
      ServiceContainerCF.GetService<IWindowServiceIde>().CreateWindow(m_MainRibbon, string.Empty);

      m_ribbonContextManager = new RibbonContextManager(m_MainRibbon);
    }

    #endregion
  }
}
