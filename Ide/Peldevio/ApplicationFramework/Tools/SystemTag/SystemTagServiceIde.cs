/*
 * Keeps the IDE's registry of system tag definitions and turns registered definitions into data
 * items on the OPC client's global controller. Definitions enter through Register, which does
 * nothing while the system tag feature is inactive and rejects wrong types and duplicates.
 * Target-dependent definitions are also kept in a second list together with a predicate. Whenever
 * a project opens or a target change event arrives, each target-dependent definition is checked
 * against the current terminal and registered or unregistered to match. CreateSystemDataItem
 * builds an item named by DefaultName from a registered definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Feature;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.SystemTag.Features;

namespace Peldevio.ApplicationFramework.Tools.SystemTag
{
  /// <summary>
  /// Pairs a system tag definition with a predicate that decides, for a given terminal and tag
  /// name, whether that tag is supported.
  /// </summary>
  public class TargetDependentSystemTag : ITargetDependentSystemTag
  {
    #region Properties

    #region Public

    public System.Func<ITerminal, string, bool> IsSupported { get; set; }

    public ISystemTagInfo SystemTagInfo { get; set; }

    #endregion

    #endregion
  }

  public class SystemTagServiceIde : SystemTagServiceCF, ISystemTagServiceIde
  {
    #region Fields

    private const string SystemTagName = "SystemTag";

    private readonly ILazy<IFeatureSecurityServiceIde> m_FeatureSecurityService;
    private readonly ILazy<ITargetService> m_TargetService;
    private readonly ILazy<IOpcClientServiceIde> m_OpcClientService;
    
    /// <summary>
    /// Registered definitions. Membership is decided by Contains, so the equality of SystemTagInfo
    /// decides what counts as a duplicate.
    /// </summary>
    private readonly List<SystemTagInfo> m_SystemTagInfos;
    /// <summary>
    /// Every target-dependent entry that was ever added. Entries remain here after UnRegister,
    /// which lets a later target check register them again.
    /// </summary>
    private readonly List<ITargetDependentSystemTag> m_TargetDependentSystemTagInfos;
    private readonly ILazy<IProjectManager> m_ProjectManager;
    private readonly ILazy<IEventBrokerService> m_EventBrokerService;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Resolves all dependencies lazily from ServiceContainerCF; the second constructor takes them
    /// as arguments instead.
    /// </summary>
    public SystemTagServiceIde()
      : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(),
             ServiceContainerCF.GetServiceLazy<ITargetService>(),
             ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>(),
             ServiceContainerCF.GetServiceLazy<IProjectManager>(),
             ServiceContainerCF.GetServiceLazy<IEventBrokerService>())
    {
    }

    public SystemTagServiceIde(ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde,
                               ILazy<ITargetService> targetService,
                               ILazy<IOpcClientServiceIde> opcClientService,
                               ILazy<IProjectManager> projectManager,
                               ILazy<IEventBrokerService> eventBrokerService)
    {
      m_FeatureSecurityService = featureSecurityServiceIde;
      m_TargetService = targetService;
      m_OpcClientService = opcClientService;
      m_ProjectManager = projectManager;
      m_EventBrokerService = eventBrokerService;
      m_SystemTagInfos = new List<SystemTagInfo>();
      m_TargetDependentSystemTagInfos = new List<ITargetDependentSystemTag>();

      // Reading Value here resolves the project manager and the event broker during construction.
      // Both handlers rerun the target check, so registrations follow the opened project and its
      // target.
      m_ProjectManager.Value.ProjectOpened += (o, e) => CheckTargetDependentSystemTags();
      m_EventBrokerService.Value.Subscribe<TargetChangedEvent, TargetChangedEventArgs>(x => CheckTargetDependentSystemTags());
    }

    #endregion

    #region Methods

    #region Private

    protected ISystemDataItem[] GetSystemDataItemsFromGlobalController(ISystemTagInfo systemTagInfo)
    {
      // Returns null when there is no global controller, which UpdateInitialValues treats as
      // nothing to update.
      if (OpcClientService.GlobalController == null)
      {
        return null;
      }

      return OpcClientService.GlobalController.GetSystemTags(systemTagInfo);
    }

    private void Register(ISystemTagInfo info)
    {
      // While the feature is off the call returns without registering. Wrong types and duplicates
      // throw ArgumentException only when the feature is on.
      if (!m_FeatureSecurityService.Value.IsActivated<SystemTagFeature>())
      {
        return;
      }

      if (info as SystemTagInfo == null)
      {
        throw new System.ArgumentException(Resources.Texts.TextsIde.Error_InfoMustBeTypeOfSystemTagInfo, nameof(info));
      }

      if (m_SystemTagInfos.Contains((SystemTagInfo)info))
      {
        throw new System.ArgumentException(Resources.Texts.TextsIde.Error_SystemTag_SystemTagAlreadyRegistered, nameof(info));
      }

      m_SystemTagInfos.Add((SystemTagInfo)info);
    }

    private void RegisterTargetDependent(ITargetDependentSystemTag info)
    {
      // The entry is added first and then registered regardless of what the current terminal
      // supports; the next target check unregisters it if needed. A duplicate definition throws
      // after the entry has already been added.
      m_TargetDependentSystemTagInfos.Add(info);
      Register(info.SystemTagInfo);
    }

    private void CheckTargetDependentSystemTags()
    {
      // Reads the current target's terminal once for the whole loop.
      ITerminal terminalDescription = m_TargetService.Value.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>();
      foreach (ITargetDependentSystemTag systemTag in m_TargetDependentSystemTagInfos)
      {
        // IsSupported removes a leading global prefix from the name, looks up the first entry with
        // that name and asks its predicate.
        bool isNameMatching = IsSupported(terminalDescription, systemTag.SystemTagInfo.Name);
        bool isRegistered = IsRegistered(systemTag.SystemTagInfo);
        // Supported but unregistered leads to registration, and registered but unsupported leads
        // to unregistration; the other two cases change nothing. The & operator combines two flags
        // that are already computed, so it gives the same result as && here.
        if (isRegistered == false & isNameMatching)
        {
          Register(systemTag.SystemTagInfo);
          continue;
        }

        if (isNameMatching == false & isRegistered)
        {
          UnRegister(systemTag.SystemTagInfo);
        }
      }
    }

    /// <summary>
    /// Unregistering a definition that is not registered does nothing.
    /// </summary>
    private void UnRegister(ISystemTagInfo info)
    {
      if (!IsRegistered(info))
      {
        return;
      }

      m_SystemTagInfos.Remove((SystemTagInfo)info);
    }

    private bool IsRegistered(ISystemTagInfo info)
    {
      // The direct cast throws InvalidCastException for an info of another type, whereas Register
      // throws ArgumentException in that case.
      return m_SystemTagInfos.Contains((SystemTagInfo)info);
    }

    /// <summary>
    /// A name that starts with the global prefix is looked up without it, so the global prefix
    /// followed by X is matched against entries named X. A name with no target-dependent entry
    /// counts as supported on every terminal.
    /// </summary>
    private bool IsSupported(ITerminal terminalDescription, string name)
    {
      string tagName = name;

      string getRidOfGlobal(string value)
      {
        // Only one leading occurrence of the prefix is removed.
        if (value.StartsWith(AppData.OpcItemPrefixGlobal))
        {
          value = value.Remove(0, AppData.OpcItemPrefixGlobal.Length);
        }

        return value;
      }

      tagName = getRidOfGlobal(tagName);
      ITargetDependentSystemTag systemTag = m_TargetDependentSystemTagInfos.FirstOrDefault(x => x.SystemTagInfo.Name == tagName);
      return systemTag == null ? true : systemTag.IsSupported(terminalDescription, tagName);
    }

    /// <summary>
    /// Exposes the live list, so callers see later registrations and removals.
    /// </summary>
    private IEnumerable<ISystemTagInfo> SystemTagInfos => m_SystemTagInfos;

    private ISystemDataItem CreateSystemDataItem(ISystemTagInfo info)
    {
      var systemTagInfo = info as SystemTagInfo;
      if (systemTagInfo == null)
      {
        throw new System.ArgumentException(Resources.Texts.TextsIde.Error_InfoMustBeTypeOfSystemTagInfo, nameof(info));
      }

      // Only registered definitions can become data items; any other definition causes an
      // ArgumentException.
      if (!m_SystemTagInfos.Contains(systemTagInfo))
      {
        throw new System.ArgumentException(Resources.Texts.TextsIde.Error_SystemTag_CannotCreateNotRegitsteredSystemTag, nameof(info));
      }

      string itemId = DefaultName(systemTagInfo);
      // The new item is added to the global controller under the DefaultName id with an empty
      // second argument, and then takes its default values from the definition.
      var systemDataItem = (SystemDataItem)m_OpcClientService.Value.AddNewDataItem<SystemDataItem>(itemId, string.Empty, m_OpcClientService.Value.GlobalController);
      systemDataItem.SystemTagInfoName = systemTagInfo.Name;
      systemDataItem.InitialValue = systemTagInfo.InitialValue;
      systemDataItem.DataType = systemTagInfo.DefaultDataType;
      systemDataItem.Size = systemTagInfo.Size;
      systemDataItem.AccessRight = systemTagInfo.AccessRight;
      systemDataItem.Description = systemTagInfo.Description;
      systemDataItem.AlwaysActive = systemTagInfo.AlwaysActive;
      return systemDataItem;
    }

    private string DefaultName(ISystemTagInfo info)
    {
      // Every occurrence of the system tag prefix is removed, not only a leading one. The global
      // prefix is added only if the result does not already start with it, so it is never doubled:
      // the system tag prefix followed by X gives the global prefix followed by X.
      string itemId = info.Name.Replace(AppData.PrefixNameSystemTagInfo, string.Empty);
      if (itemId.StartsWith(AppData.OpcItemPrefixGlobal) == false)
      {
        itemId = AppData.OpcItemPrefixGlobal + itemId;
      }

      return itemId;
    }

    private void UpdateInitialValues(ISystemTagInfo info)
    {
      // Does nothing when there is no global controller, because the lookup then returns null.
      ISystemDataItem[] findings = GetSystemDataItemsFromGlobalController(info);
      if (findings == null)
      {
        return;
      }

      // Every item returned for this definition receives the definition's current initial value.
      for (int i = 0; i < findings.Length; i++)
      {
        findings[i].InitialValue = info.InitialValue;
      }
    }

    #endregion

    #endregion

    # region ISystemTagServiceIde Members

    /// <summary>
    /// The interface members below are explicit, so they can be reached only through
    /// ISystemTagServiceIde. Each one forwards to the private method of the same name.
    /// </summary>
    ISystemDataItem ISystemTagServiceIde.CreateSystemDataItem(ISystemTagInfo info)
    {
      return CreateSystemDataItem(info);
    }

    void ISystemTagServiceIde.Register(ISystemTagInfo info)
    {
      Register(info);
    }

    void ISystemTagServiceIde.RegisterTargetDependent(ITargetDependentSystemTag info)
    {
      RegisterTargetDependent(info);
    }

    void ISystemTagServiceIde.UnRegister(ISystemTagInfo info)
    {
      UnRegister(info);
    }

    bool ISystemTagServiceIde.IsRegistered(ISystemTagInfo info)
    {
      return IsRegistered(info);
    }

    bool ISystemTagServiceIde.IsTargetDependentSystemTagSupported(ITerminal terminalDescription, string name)
    {
      return IsSupported(terminalDescription, name);
    }

    IEnumerable<ISystemTagInfo> ISystemTagServiceIde.SystemTagInfos => SystemTagInfos;

    void ISystemTagServiceIde.UpdateInitialValues(ISystemTagInfo info)
    {
      UpdateInitialValues(info);
    }

    string ISystemTagServiceIde.DefaultName(ISystemTagInfo info)
    {
      return DefaultName(info);
    }
    #endregion
  }
}
