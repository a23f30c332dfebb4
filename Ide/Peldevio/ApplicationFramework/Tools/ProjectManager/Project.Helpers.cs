/*
 * Private helpers of the partial Project class that keep project state in step with the IDE
 * services. They set up the storage provider, target platform, time and region settings, and keep
 * the referenced-assembly and feature-dependency lists current. They hook project handlers into
 * the notification, build, target, rename and project-manager services, raise the class's own
 * events, and guard each project file with a named mutex across processes. Extension settings
 * whose types are not loaded are read from the project XML as Base64 placeholders, and later
 * turned back into real objects once a matching assembly is loaded.
 */
using Core.Api.Feature;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.ProjectOutput;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Storage;
using Newtonsoft.Json;
using Peldevio.ApplicationFramework.Storage.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Xml;
using PropertyChangingEventArgs = Peldevio.ApplicationFramework.Interfaces.Events.PropertyChangingEventArgs;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
  public partial class Project : ProjectItem, IProject, IProjectItem, INotifyPropertyChanged,
    IDynamicPropertyPageSource<IProject>,
    IDynamicPropertyPageSource,
    IProjectTreeItem,
    IAdditionalStorage
  {
    private IStorageProviderSettings CreateDefaultStorageProviderSettings()
    {
      // Asks the storage service for provider settings for the current target platform and
      // version, then wraps them in the locally hosted project form. If the returned object is not
      // ILocallyHostedStorageProviderSettings, the cast throws InvalidCastException.
      return (IStorageProviderSettings) new LocallyHostedProjectStorageProviderSettings((ILocallyHostedStorageProviderSettings) this.storageService.Value.CreateProviderSettings(Texts.DefaultStorageProviderDisplayName, this.CurrentTargetPlatform, this.CurrentTargetPlatformVersion));
    }

    /// <summary>
    /// Uses an exact, case-sensitive string match on Filename and returns false for an empty
    /// reference list.
    /// </summary>
    private bool IsAssemblyReferenced(string filename)
    {
      foreach (IReferencedAssemblyInfo assemblyInfo in this.ReferencedAssemblies)
      {
        if (assemblyInfo.Filename == filename)
          return true;
      }
      return false;
    }

    private void SetStorageProviderSettings(IStorageProviderSettings newSettings)
    {
      // The local field is always replaced, but the storage service's current provider name
      // changes only when the service value is present.
      this.localProviderSettings = newSettings;
      if (this.storageService.Value == null)
        return;
      this.storageService.Value.CurrentProviderName = newSettings.DisplayName;
    }

    /// <summary>
    /// Clears the time zone name, sets TimeZoneId to -1 and turns daylight-saving adjustment back
    /// on before the optional region step.
    /// </summary>
    private void ResetTimeSettings()
    {
      this.TimeZoneDisplayName = string.Empty;
      this.TimeZoneId = -1;
      this.AdjustForDaylightSaving = true;
      // The region is taken from the current culture only when a target platform is known and the
      // target service has a current target with a terminal description.
      if (this.CurrentTargetPlatform == TargetPlatform.Unknown || this.TargetService == null || !this.HasTerminalDescription())
        return;
      this.SetRegionFromCurrentCulture();
    }

    private void SetRegionFromCurrentCulture()
    {
      IDictionary<int, string> regions = SystemTimeSettingsHelper.Regions;
      int lcid = CultureInfo.CurrentCulture.LCID;
      string regionName;
      // RegionLCID changes only when the current culture's LCID is a key in the Regions table.
      // Otherwise any earlier region stays as it was.
      if (!regions.TryGetValue(lcid, out regionName))
        return;
      this.RegionLCID = lcid;
    }

    private void SetTarget(TargetPlatform desiredTargetPlatform, TargetPlatformVersion desiredTargetPlatformVersion)
    {
      if (this.TargetService == null)
        return;
      // Looks up the target for the platform and version pair, makes it current, then raises the
      // item-changed notification.
      this.targetService.CurrentTarget = this.targetService.GetTarget(desiredTargetPlatform, desiredTargetPlatformVersion);
      this.FireItemChanged();
    }

    private bool HasTerminalDescription()
    {
      ITargetService targetService = this.TargetService;
      // Null-safe chain: false when the target service, its current target info or that info's
      // terminal description is missing.
      return ((targetService != null ? targetService.CurrentTargetInfo : (ITargetInfo) null) != null ? targetService.CurrentTargetInfo.TerminalDescription : (ITerminalDescription) null) != null;
    }

    private void DeleteProjectFile()
    {
      try
      {
        if (!File.Exists(this.FilePath))
          return;
        // Only IOException is caught and logged at debug level. Other exceptions from File.Delete,
        // such as UnauthorizedAccessException, reach the caller.
        File.Delete(this.FilePath);
      }
      catch (IOException ex)
      {
        Project.log.Debug(Texts.CouldNotFindFileForProjectTransfer, ex);
      }
    }

    private void OnProjectPropertyChanging(string propertyName, string newValue)
    {
      // The handler is copied to a local first, so a subscriber leaving between the null check and
      // the call cannot cause a null invocation.
      EventHandler<PropertyChangingEventArgs> projectPropertyChanging = this.PropertyChanging;
      if (projectPropertyChanging == null)
        return;
      // The event arguments carry "Project" as the category, plus the property name and its new
      // value.
      projectPropertyChanging((object) this, new PropertyChangingEventArgs("Project", (object) propertyName, (object) newValue));
    }

    private void OnReferencedAssemblyAdded(IReferencedAssemblyInfo assemblyInfo)
    {
      EventHandler<ReferencedAssemblyEventArg> assemblyAdded = this.ReferenceAdded;
      if (assemblyAdded != null)
        assemblyAdded((object) this, new ReferencedAssemblyEventArg(assemblyInfo));
      // The item-changed notification is raised even when no one listens to ReferenceAdded.
      this.FireItemChanged();
    }

    private void OnReferencedAssemblyRemoved(IReferencedAssemblyInfo assemblyInfo)
    {
      EventHandler<ReferencedAssemblyEventArg> assemblyRemoved = this.ReferenceRemoved;
      if (assemblyRemoved != null)
        assemblyRemoved((object) this, new ReferencedAssemblyEventArg(assemblyInfo));
      this.FireItemChanged();
    }

    private void OnTargetChanged()
    {
      EventHandler targetChanged = this.ReferencedAssembliesChanged;
      if (targetChanged == null)
        return;
      // ReferencedAssembliesChanged is raised with a null sender and empty arguments.
      targetChanged((object) null, EventArgs.Empty);
    }

    private void SubscribeToEvents()
    {
      // Services fetched through GetServiceSafe are optional and skipped when null. The build
      // service and the FTP and VNC settings are used without a null check.
      IObjectNotificationService service = ProjectItem.GetServiceSafe<IObjectNotificationService>();
      if (service != null)
        service.ObjectChanged += new ObjectChangedEventHandler(this.OnProjectChanged);
      // Each call adds the handlers again, so calling this more than once would make each handler
      // run several times per event.
      this.buildService.Value.BuildCompleted += new EventHandler(this.OnBuildCompleted);
      ITargetService service1 = ProjectItem.GetServiceSafe<ITargetService>();
      if (service1 != null)
        ((INotifyPropertyChanged) service1).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.HandleProjectChange);
      ((INotifyPropertyChanged) this.FtpServerSettings).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.HandleFtpChange);
      ((INotifyPropertyChanged) this.VncServerSettings).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.HandleFtpChange);
      INameService service2 = ProjectItem.GetServiceSafe<INameService>();
      if (service2 != null)
        service2.AfterRename += new EventHandler<RenameEventArgs>(this.OnAfterProjectItemRename);
      IProjectManager service3 = ProjectItem.GetServiceSafe<IProjectManager>();
      if (service3 == null)
        return;
      service3.ProjectItemRemoved += new EventHandler<ProjectItemFactoryEventArgs>(this.OnProjectItemRemoved);
    }

    private void ResolveUnsupportedExtensionSettings()
    {
      // The matching entries are copied to a list first, so the loop can remove and add entries in
      // ExtensionSettings without enumerating the collection it changes.
      foreach (Project.UnsupportedExtensionSettings unsupportedExtensionSettings in this.ExtensionSettings.Where<Core.Api.Extensions.IExtensionSettings>((Func<Core.Api.Extensions.IExtensionSettings, bool>) (extensionSettings => extensionSettings is UnsupportedExtensionSettings)).Cast<UnsupportedExtensionSettings>().ToList<UnsupportedExtensionSettings>())
      {
        UnsupportedExtensionSettings unsupported = unsupportedExtensionSettings;
        // Reverses the encoding done in LoadUnsupportedExtensionSettings: Base64 back to UTF-8
        // JSON text.
        string s = Encoding.UTF8.GetString(Convert.FromBase64String(unsupported.Value));
        Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault<Assembly>(a => a.GetName().Name == unsupported.UnsupportedExtensionSettingsAssemblyFilename);
        // A placeholder is resolved only when an already loaded assembly has that simple name and
        // contains a type with the stored full name. Otherwise it stays unsupported.
        if (assembly != null && !assembly.GetTypes().All<Type>(t => t.FullName != unsupported.UnsupportedExtensionSettingsTypeNamespace))
        {
          Type type = assembly.GetType(unsupported.UnsupportedExtensionSettingsTypeNamespace);
          Core.Api.Extensions.IExtensionSettings extensionSettings1 = JsonConvert.DeserializeObject(s, type) as Core.Api.Extensions.IExtensionSettings;
          // The placeholder is swapped for the deserialized object, so ExtensionSettings keeps one
          // entry for that type.
          this.ExtensionSettings.Remove((Core.Api.Extensions.IExtensionSettings) unsupported);
          this.ExtensionSettings.Add(extensionSettings1);
        }
      }
    }

    private void LoadUnsupportedExtensionSettings(string filePath)
    {
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.Load(filePath);
      // Only the first MetaData element is read. A file without one adds nothing.
      XmlNode xmlNode = xmlDocument.GetElementsByTagName("MetaData").Cast<XmlNode>().FirstOrDefault<XmlNode>();
      if (xmlNode == null)
        return;
      foreach (XmlNode extensionSetting in xmlNode)
      {
        XmlAttributeCollection attributes = extensionSetting.Attributes;
        string settingsType = attributes == null ? null : attributes["extensionSettingsType"].Value;
        // The attribute holds "type, assembly". For "A.B.Settings, A.B", typeName is
        // "A.B.Settings" and assemblyFilename is "A.B".
        string typeName = settingsType.Split(',')[0].Trim();
        string assemblyFilename = settingsType.Split(',')[1].Trim();
        // Types already present in ExtensionSettings by full name are skipped, so loading twice
        // does not duplicate entries.
        if (this.ExtensionSettings.Any<Core.Api.Extensions.IExtensionSettings>(settings => settings.GetType().FullName == typeName))
          continue;
        if (!typeName.Contains("WarningOnOther"))
        {
          string json = JsonConvert.SerializeXmlNode(extensionSetting).Replace("<\\/UnrecognizedTag>", "");
          json = Regex.Match(json, "\\\\u0022(.*?)\\\\u0022>$").Groups[1].Value;
          UnsupportedExtensionSettings extensionSettings = new UnsupportedExtensionSettings()
          {
            Value = Convert.ToBase64String(Encoding.UTF8.GetBytes(json)),
            UnsupportedExtensionSettingsTypeNamespace = typeName,
            UnsupportedExtensionSettingsAssemblyFilename = assemblyFilename
          };
          // Stored Base64-encoded with the type and assembly names, so
          // ResolveUnsupportedExtensionSettings can deserialize it later.
          this.ExtensionSettings.Add((Core.Api.Extensions.IExtensionSettings) extensionSettings);
        }
      }
    }

    private void AcquireProjectMutex()
    {
      // The handle this instance already holds is closed first. Otherwise OpenExisting in
      // CreateProjectMutex would find this instance's own mutex and report the project as open
      // elsewhere.
      if (this.buildMutex != null)
        this.ReleaseProjectMutex();
      this.CreateProjectMutex();
    }

    [System.Diagnostics.DebuggerStepThrough]
    private void CreateProjectMutex()
    {
      try
      {
        // Success here means another holder still has the named mutex open: the handle is closed
        // and ApplicationException is thrown with the product name.
        this.buildMutex = Mutex.OpenExisting(this.ProjectMutexName);
        if (this.buildMutex != null)
        {
          this.buildMutex.Close();
          throw new ApplicationException(string.Format((IFormatProvider) CultureInfo.InvariantCulture, TextsIde.ThisProjectIsAlreadyOpenedInAnotherInstance, new object[1]
          {
            (object) ((IBrandService) this.BrandService).ProductName
          }));
        }
      }
      catch (WaitHandleCannotBeOpenedException)
      {
        // No mutex of that name exists, so one is created without initial ownership. Keeping it
        // open is what marks the project as in use.
        this.buildMutex = new Mutex(false, this.ProjectMutexName);
      }
    }

    private void ReleaseProjectMutex()
    {
      if (this.buildMutex == null)
        return;
      this.buildMutex.Close();
      // Cleared so AcquireProjectMutex and later calls know no handle is held.
      this.buildMutex = (Mutex) null;
    }

    private void UpdateProjectVersion()
    {
      // The project is saved only when the stored version differs from Build. A project that
      // already has that version causes no write.
      if (!(this.compilerVersion != Build))
        return;
      this.Version = Build.ToString();
      // Saves through the project manager with no owner element.
      this.ProjectManager.SaveProject((FrameworkElement) null);
    }

    private void IncrementProjectRevision()
    {
      this.ProjectRevision = this.ProjectRevision + 1;
    }

    private void UpdateFeatureDependencies()
    {
      IFeatureSecurityServiceIde service = ServiceContainerCF.GetService<IFeatureSecurityServiceIde>();
      // Only active features with a friendly name become dependencies. Type, name, internal id and
      // essential flag are copied from each one.
      ISecuredFeature[] array = service.GetAllActiveFeatures().Where<ISecuredFeature>((Func<ISecuredFeature, bool>) (f => !string.IsNullOrEmpty(f.FriendlyName))).ToArray<ISecuredFeature>();
      List<FeatureDependency> featureDependencyList = new List<FeatureDependency>(((IEnumerable<ISecuredFeature>) array).Select<ISecuredFeature, FeatureDependency>((Func<ISecuredFeature, FeatureDependency>) (feature => new FeatureDependency(feature.GetType(), feature.FriendlyName, feature.InternalId, feature.IsEssential))));
      CheckFeatureDependenciesForHashConflicts((IList<FeatureDependency>) featureDependencyList);
      // The union matches entries by FriendlyName only. On a name clash the entry from the
      // active-feature list wins, because it comes first, so stored dependencies stay only for
      // features that are no longer active.
      List<FeatureDependency> list = ((IEnumerable<FeatureDependency>) featureDependencyList).Union<FeatureDependency>((IEnumerable<FeatureDependency>) this.FeatureDependencies, (first, second) => first.FriendlyName == second.FriendlyName, dependency => dependency.FriendlyName.GetHashCode()).ToList<FeatureDependency>();
      // Collects the types of all features, active or not, that have no friendly name.
      var unnamedFeatureTypes = service.GetAllFeatures().OfType<ISecuredFeature>().Where<ISecuredFeature>(feature => string.IsNullOrEmpty(feature.FriendlyName)).Select<ISecuredFeature, Type>(feature => feature.GetType()).ToSet<Type>();
      // Drops any dependency whose FriendlyName equals the simple type name of such a feature. For
      // example, a stored entry named "XFeature" is removed when a type XFeature has an empty
      // friendly name.
      list.RemoveAll(dependency => unnamedFeatureTypes.Any<Type>(type => type.Name == dependency.FriendlyName));
      // The list is refilled in place, so holders of the same FeatureDependencies instance see the
      // merged result.
      this.FeatureDependencies.Clear();
      this.FeatureDependencies.AddRange((IEnumerable<FeatureDependency>) list);
    }
  }
}
