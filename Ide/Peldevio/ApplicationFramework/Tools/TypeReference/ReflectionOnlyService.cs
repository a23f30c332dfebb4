/*
 * Answers reflection questions about types and assemblies by loading them into a separate
 * AppDomain through two proxy objects, a reference resolver and a reflection helper, so callers
 * get remote type handles, property info, assembly references and control-support verdicts. Each
 * explicit interface member forwards to a protected virtual method, and most type lookups first
 * pass through the type list service's control info, which may redirect the name and path, before
 * reaching the helper. Results are memoized in dictionaries keyed by type name, assembly path and
 * property name. Closing a project clears only the type and control-info caches, unloads the
 * domain and builds a new one. Dispose unloads the domain for good.
 */
using Peldevio.ApplicationFramework.Common.Ide.AssemblyReference;
using Peldevio.ApplicationFramework.Controls.PeldevioWindowsFormsHost;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Core.Api.Feature;
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Mappings;

namespace Peldevio.ApplicationFramework.Tools.TypeReference
{
   public class ReflectionOnlyService : Interfaces.IReflectionOnlyService, IDisposable
   {
      private static readonly ILog _log = LogManager.GetLogger(typeof(ReflectionOnlyService));

      private readonly IProjectManager _projectManager;

      /// <summary>
      /// Keyed by type full name, assembly location and property name joined with no separator;
      /// filled on first lookup in _GetProperty and never cleared.
      /// </summary>
      private readonly Dictionary<string, PropertyInfo> _propertyCache = new Dictionary<string, PropertyInfo>();

      /// <summary>
      /// Holds the pair (defined, isSupported) under the same key shape as _propertyCache, so a
      /// cache hit can restore the out parameter as well as the result.
      /// </summary>
      private readonly Dictionary<string, (bool, bool)> _propertyIsSupportedInCFCache = new Dictionary<string, (bool, bool)>();

      /// <summary>
      /// This proxy and _remoteHelper live in _appDomain; _CreateAppDomain replaces both, and
      /// _UnloadReflectionHelperAppDomain nulls both.
      /// </summary>
      private RemoteAssemblyReferenceResolver _assemblyReferenceResolver;

      private RemoteReflectionOnlyHelper _remoteHelper;

      private AppDomain _appDomain;

      /// <summary>
      /// Keyed by assembly path and kept across project closes, so it outlives the domain whose
      /// resolver produced each entry.
      /// </summary>
      private readonly Dictionary<string, Interfaces.IAssemblyReferenceInfo> _assemblyReferencesCache;

      private readonly ILazy<ITypeListService> _typeListService;

      private Core.Api.ProjectTarget.ITargetService _targetService;

      /// <summary>
      /// Keyed by "fullTypeName|assemblyPath"; cleared on project close because the handles belong
      /// to the domain being unloaded.
      /// </summary>
      private readonly Dictionary<string, Interfaces.IRemoteType> _typeCache;

      /// <summary>
      /// Keyed by the type name as the caller passed it; a null control info is stored too, so a
      /// missing name is asked of the type list service only once until the next project close.
      /// </summary>
      private readonly Dictionary<string, Interfaces.IControlInfo> _controlInfoCache;

      /// <summary>
      /// Created on first use, so the feature service is queried once, on the first
      /// IsControlTypeSupported call, and the flag then stays fixed for this instance.
      /// </summary>
      private readonly Lazy<FeatureProvider> _featureProvider;

      public ReflectionOnlyService(ILazy<ITypeListService> typeListService,
                                   IFeatureSecurityServiceIde featureService)
      {
         _typeListService = typeListService;
         _projectManager = ServiceContainerCF.GetService<IProjectManager>();
         // Subscribing here makes every project close rebuild the reflection domain for as long as
         // this service lives.
         _projectManager.ProjectClosed += _OnProjectClosed;

         // Besides returning the domain, this call sets _assemblyReferenceResolver and
         // _remoteHelper, which every query below relies on.
         _appDomain = _CreateAppDomain();

         _assemblyReferencesCache = new Dictionary<string, Interfaces.IAssemblyReferenceInfo>();
         _typeCache = new Dictionary<string, Interfaces.IRemoteType>();
         _controlInfoCache = new Dictionary<string, Interfaces.IControlInfo>();

         _featureProvider = new Lazy<FeatureProvider>(() => new FeatureProvider(featureService));
      }

      public Interfaces.ITypeListService TypeListService => _typeListService.Value;



      /// <summary>
      ///   Retrieves the current TargetService, caching it if necessary.
      /// </summary>
      public Core.Api.ProjectTarget.ITargetService TargetService
      {
         get
         {
            // A null result is not remembered, so the container is asked again on the next access
            // until it returns a service.
            if (_targetService == null)
               _targetService = ServiceContainerCF.GetService<Core.Api.ProjectTarget.ITargetService>();
            return _targetService;
         }
      }


      /// <summary>
      /// The new domain copies the current domain's ApplicationBase and PrivateBinPath, so it
      /// probes the same directories when loading assemblies.
      /// </summary>
      private AppDomain _CreateAppDomain()
      {
         AppDomain appDomain;

         var appDomainSetup = new AppDomainSetup
         {
            // directory where the root app domain reference assemblies are cached
            PrivateBinPath = AppDomain.CurrentDomain.SetupInformation.PrivateBinPath,

            LoaderOptimization = LoaderOptimization.SingleDomain,
            ApplicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase, //there is a file not found exception on the disposing of the domain if this isn't set
         };

         // create the reflection appDomain with the default evidence of the current root domain
         appDomain = AppDomain.CreateDomain("RemoteReflectionOnly", null, appDomainSetup);

         // Both proxies can only be created once the domain exists; they are stored in fields
         // while the caller stores the returned domain.
         _assemblyReferenceResolver = CreateAssemblyReferenceResolver(appDomain);
         _remoteHelper = CreateRemoteReflectionOnlyHelper(appDomain);

         return appDomain;
      }

      private RemoteReflectionOnlyHelper CreateRemoteReflectionOnlyHelper(AppDomain appDomain)
      {
         var type = typeof(RemoteReflectionOnlyHelper);
         // CreateInstanceAndUnwrap builds the helper inside the given domain from this type's own
         // assembly, which must therefore be loadable there.
         return (RemoteReflectionOnlyHelper)appDomain.CreateInstanceAndUnwrap(type.Assembly.FullName, type.FullName);
      }


      private RemoteAssemblyReferenceResolver CreateAssemblyReferenceResolver(AppDomain appDomain)
      {
         var type = typeof(RemoteAssemblyReferenceResolver);

         return (RemoteAssemblyReferenceResolver)appDomain.CreateInstanceAndUnwrap(type.Assembly.FullName, type.FullName);
      }

      /// <summary>
      /// Gathers the references of every mapped CF type named by the attributes; Distinct relies on
      /// the equality of the reference info objects.
      /// </summary>
      private IEnumerable<Interfaces.IAssemblyReferenceInfo> _GetReferencesFromMapMappedCFTypeCtor(MappedCFTypeAttribute[] attributes)
      {
         var references = new List<Interfaces.IAssemblyReferenceInfo>();
         foreach (var mappedAttribute in attributes)
         {
            references.AddRange(GetReferences(mappedAttribute.MappedCFType));
         }

         return references.Distinct();
      }

      private void _OnProjectClosed(object sender, EventArgs e)
      {
         // Both caches hold results tied to the old domain, so they are emptied before it is
         // unloaded and replaced; the reference, property and CF-support caches are left as they
         // are.
         _typeCache.Clear();
         _controlInfoCache.Clear();
         _UnloadReflectionHelperAppDomain();
         _appDomain = _CreateAppDomain();
      }

      private void _UnloadReflectionHelperAppDomain()
      {
         // The helper is disposed before the domain is unloaded, while its proxy can still reach
         // it.
         if (_remoteHelper != null)
         {
            _remoteHelper.DisposeDisposable();
         }

         _remoteHelper = null;
         _assemblyReferenceResolver = null;

         // Between this unload and the next _CreateAppDomain, any query that uses _remoteHelper
         // would meet a null field.
         if (_appDomain != null)
         {
            AppDomain.Unload(_appDomain);
            _appDomain = null;
         }
      }

      protected virtual Assembly GetAssemblyFromQualifiedName(string fullyQualifiedAssemblyName)
      {
         return _remoteHelper.GetAssemblyFromQualifiedName(fullyQualifiedAssemblyName);
      }

      /// <summary>
      /// The explicit interface members from here on only forward to protected virtual methods, so
      /// a subclass changes behavior by overriding those.
      /// </summary>
      Assembly Interfaces.IReflectionOnlyService.GetAssemblyFromQualifiedName(string fullyQualifiedAssemblyName)
      {
         return GetAssemblyFromQualifiedName(fullyQualifiedAssemblyName);
      }

      Interfaces.IRemoteType[] Interfaces.IReflectionOnlyService.GetExportedTypes(AssemblyName assemblyName)
      {
         return GetExportedTypes(assemblyName);
      }

      Interfaces.IRemoteType[] Interfaces.IReflectionOnlyService.GetExportedControlTypes(AssemblyName assemblyName)
      {
         return GetExportedControlTypes(assemblyName);
      }

      Interfaces.IRemoteType[] Interfaces.IReflectionOnlyService.GetExportedControlTypes(AssemblyName assemblyName, AppDomain appDomain)
      {
         return GetExportedControlTypes(assemblyName, appDomain);
      }

      PropertyInfo Interfaces.IReflectionOnlyService.GetProperty(string fullTypeName, string assemblyFilePath, string propertyName)
      {
         return GetProperty(fullTypeName, assemblyFilePath, propertyName);
      }

      Interfaces.IRemoteType Interfaces.IReflectionOnlyService.GetType(ToolboxItem item)
      {
         return GetType(item);
      }

      Interfaces.IRemoteType Interfaces.IReflectionOnlyService.GetCreateType(ToolboxItem item)
      {
         return GetCreateType(item);
      }

      Interfaces.IRemoteType Interfaces.IReflectionOnlyService.GetType(string fullTypeName, string assemblyFilePath)
      {
         return GetType(fullTypeName, assemblyFilePath);
      }

      Interfaces.IRemoteType Interfaces.IReflectionOnlyService.GetCreateType(string fullTypeName, string assemblyFilePath)
      {
         return GetCreateType(fullTypeName, assemblyFilePath);
      }

      IEnumerable<Interfaces.IAssemblyReferenceInfo> Interfaces.IReflectionOnlyService.GetReferences(Type type)
      {
         return GetReferences(type);
      }

      IEnumerable<Interfaces.IAssemblyReferenceInfo> Interfaces.IReflectionOnlyService.GetReferences(Interfaces.IRemoteType remoteType)
      {
         return GetReferences(remoteType);
      }

      IEnumerable<Interfaces.IAssemblyReferenceInfo> Interfaces.IReflectionOnlyService.GetReferences(Interfaces.IRemoteType remoteType, AppDomain appDomain)
      {
         return GetReferences(remoteType, appDomain);
      }


      IEnumerable<Interfaces.IAssemblyReferenceInfo> Interfaces.IReflectionOnlyService.GetDesignerReferences(Type type)
      {
         return GetDesignerReferences(type);
      }

      IEnumerable<Interfaces.IAssemblyReferenceInfo> Interfaces.IReflectionOnlyService.GetRuntimeReferences(Type type)
      {
         return GetRuntimeReferences(type);
      }

      protected virtual IEnumerable<Interfaces.IAssemblyReferenceInfo> GetDesignerReferences(Type type)
      {
         // Keeps only designer references of the type's assembly, with duplicates removed.
         var references = GetReferences(type).Where(i => i.IsDesignerReference).Distinct();

         return references;
      }

      protected virtual IEnumerable<Interfaces.IAssemblyReferenceInfo> GetRuntimeReferences(Type type)
      {
         var references = new List<Interfaces.IAssemblyReferenceInfo>();

         references.AddRange(GetReferences(type));

         // Inherited attributes are included; GetCustomAttributes with a given attribute type
         // yields an array of that type, empty when none apply.
         MappedCFTypeAttribute[] attributes =
            type.GetCustomAttributes(typeof(MappedCFTypeAttribute), true) as MappedCFTypeAttribute[];

         if (attributes.Length != 0)
         {
            references.AddRange(_GetReferencesFromMapMappedCFTypeCtor(attributes));
         }


         // Combined list for the type's own assembly plus every mapped CF type, minus designer
         // references and duplicates.
         return _FilterRuntimeReferences(references);
      }

      private IEnumerable<Interfaces.IAssemblyReferenceInfo> _FilterRuntimeReferences(List<Interfaces.IAssemblyReferenceInfo> references)
      {
         // filter references that can appear in the references list
         return references.Where(i => !i.IsDesignerReference).Distinct();
      }

      protected virtual IEnumerable<Interfaces.IAssemblyReferenceInfo> GetReferences(Type type)
      {
         // References are looked up by the file location of the loaded assembly, which is also the
         // cache key in _GetReferences.
         return _GetReferences(type.Assembly.Location);
      }

      protected virtual IEnumerable<Interfaces.IAssemblyReferenceInfo> GetReferences(Interfaces.IRemoteType remoteType)
      {
         return _GetReferences(remoteType.Assembly.Location);
      }

      protected virtual IEnumerable<Interfaces.IAssemblyReferenceInfo> GetReferences(Interfaces.IRemoteType remoteType, AppDomain appDomain)
      {
         return _GetReferences(remoteType.Assembly.Location, appDomain);
      }

      private IEnumerable<Interfaces.IAssemblyReferenceInfo> _GetReferences(string assemblyPath, AppDomain appDomain = null)
      {
         try
         {
            // Without an explicit domain the resolver living in _appDomain is used.
            var tempAssemblyReferenceResolver = _assemblyReferenceResolver;

            if (appDomain != null)
            {
               // The cache below ignores which domain resolved an entry, so a path resolved
               // through a caller's domain is served from the cache for later calls without a
               // domain, and the other way round.
               tempAssemblyReferenceResolver = CreateAssemblyReferenceResolver(appDomain);
            }

            Interfaces.IAssemblyReferenceInfo cachedReferences;

            if (!_assemblyReferencesCache.TryGetValue(assemblyPath, out cachedReferences))
            {
               //  it's not in the cache, so resolve the references
               cachedReferences = tempAssemblyReferenceResolver.ResolveReferences(assemblyPath);

               // The unfiltered result is cached; invalid references are dropped on each return
               // instead.
               _assemblyReferencesCache.Add(assemblyPath, cachedReferences);
            }

            return cachedReferences.GetUniqueReferences().Where(i => !i.IsInvalidReference);
         }
         catch (Exception x)
         {
            // Any failure, including a bad path, is logged and turned into the empty list returned
            // below.
            _log.Error("No assembly could be found at path: ", x);
         }

         return new List<Interfaces.IAssemblyReferenceInfo>();
      }

      protected virtual PropertyInfo GetProperty(string fullTypeName, string assemblyFilePath, string propertyName)
      {
         // The property is read from the create type, which may differ from the requested type
         // after the control-info redirect.
         var remoteType = GetCreateType(fullTypeName, assemblyFilePath);
         return _GetProperty(remoteType, propertyName);
      }


      protected virtual Interfaces.IRemoteType[] GetExportedTypes(AssemblyName assemblyName)
      {
         return _remoteHelper.GetExportedTypes(assemblyName);
      }

      protected virtual Interfaces.IRemoteType[] GetExportedControlTypes(AssemblyName assemblyName)
      {
         return _remoteHelper.GetExportedControlTypes(assemblyName);
      }

      protected virtual Interfaces.IRemoteType[] GetExportedControlTypes(AssemblyName assemblyName, AppDomain appDomain)
      {
         // A new helper is created in the caller's domain on every call and is not cached.
         return CreateRemoteReflectionOnlyHelper(appDomain).GetExportedControlTypes(assemblyName);
      }

      protected virtual Interfaces.IRemoteType GetType(ToolboxItem item)
      {
         // The assembly name's CodeBase serves as the assembly file path.
         return GetType(item.TypeName, item.AssemblyName.CodeBase);
      }

      protected virtual Interfaces.IRemoteType GetCreateType(ToolboxItem item)
      {
         return GetCreateType(item.TypeName, item.AssemblyName.CodeBase);
      }

      /// <summary>
      ///   This method serves the purpose to retrieve the assembly location information as well as the actual fullTypeName (this is essential for the fallback types (no library types, e.g. Modbus Functions)).
      ///   It also ensures that each type is only loaded once (remote loading).
      /// </summary>
      /// <param name="fullTypeName">The full type name of the type we want to load.</param>
      /// <param name="assemblyFilePath">The file path of the assembly the type lives in.</param>
      protected virtual Interfaces.IRemoteType GetType(string fullTypeName, string assemblyFilePath)
      {
         // Redirect only when control info exists and has a non-empty metadata location; for
         // example, a request for name N at path P with info whose Metadata.Location is M becomes
         // a request for info.Type.FullName at M, otherwise N and P are used unchanged.
         var info = _GetControlInfoCached(fullTypeName);
         if (info != null)
         {
            if (!String.IsNullOrEmpty(info.Metadata.Location))
            {
               fullTypeName = info.Type.FullName;
               assemblyFilePath = info.Metadata.Location;
            }
         }

         return _GetRemoteType(fullTypeName, assemblyFilePath);
      }

      protected virtual Interfaces.IRemoteType GetCreateType(string fullTypeName, string assemblyFilePath)
      {
         // Same redirect as GetType, but it takes info.CreateType instead of info.Type, with the
         // same metadata location.
         var info = _GetControlInfoCached(fullTypeName);
         if (info != null)
         {
            if (!String.IsNullOrEmpty(info.Metadata.Location))
            {
               fullTypeName = info.CreateType.FullName;
               assemblyFilePath = info.Metadata.Location;
            }
         }

         return _GetRemoteType(fullTypeName, assemblyFilePath);
      }

      private Interfaces.IControlInfo _GetControlInfoCached(string typeName)
      {
         Interfaces.IControlInfo ti = null;

         // The type list service is called while the lock is held, so concurrent lookups of
         // different names wait for each other.
         lock (_controlInfoCache)
         {
            if (_controlInfoCache.TryGetValue(typeName, out ti))
            {
               return ti;
            }

            ti = TypeListService.GetControlInfo(typeName);
            _controlInfoCache.Add(typeName, ti);
         }

         return ti;
      }

      /// <summary>
      /// This method uses a temporary type cache to speed up calculation of cache key hash values.
      /// </summary>
      private Interfaces.IRemoteType _GetRemoteType(string fullTypeName, string assemblyPath)
      {
         // The separator keeps pairs distinct that plain concatenation would merge, for example
         // ("Ns.A", "b.dll") gives "Ns.A|b.dll".
         string cacheKey = string.Concat(fullTypeName, "|", assemblyPath);
         Interfaces.IRemoteType remoteType = null;

         lock (_typeCache)
         {
            if (_typeCache.TryGetValue(cacheKey, out remoteType))
            {
               return remoteType;
            }

            // The helper call runs inside the lock, and its result is cached even if it is null.
            remoteType = _remoteHelper.GetType(fullTypeName, assemblyPath);
            _typeCache.Add(cacheKey, remoteType);
         }

         return remoteType;
      }

      protected virtual bool IsControlTypeSupported(Interfaces.IRemoteType remoteType)
      {
         // The cheap type-list check runs first and short-circuits; only types that pass it reach
         // the remote helper.
         if (!TypeListService.IsControlTypeSupported(remoteType.AssemblyQualifiedName))
         {
            return false;
         }

         // Requires TargetService with a current target and target info whose terminal description
         // casts to ITerminal.
         return _remoteHelper.IsControlTypeSupported(
            remoteType.FullName,
            remoteType.Assembly.Location,
            TargetService.CurrentTarget.Id,
            TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().IsKeyPanel,
            _featureProvider.Value.DisableGapsFilteringFeatureActivated);
      }

      bool Interfaces.IReflectionOnlyService.IsControlTypeSupported(Interfaces.IRemoteType remoteType)
      {
         return IsControlTypeSupported(remoteType);
      }

      protected virtual bool IsControlType(string fullTypeName, string assemblyFilePath)
      {
         return _remoteHelper.IsControlType(fullTypeName, assemblyFilePath);
      }

      bool Interfaces.IReflectionOnlyService.IsControlType(string fullTypeName, string assemblyFilePath)
      {
         return IsControlType(fullTypeName, assemblyFilePath);
      }

      protected virtual bool IsControlSupported(object control, ref IList<Type> unsupportedTypes)
      {
         // A PeldevioWindowsFormsHost is judged by the control it hosts, so the wrapper type never
         // reaches the supported check itself.
         if (control is PeldevioWindowsFormsHost)
         {
            // A PeldevioWindowsFormsHost is judged by the control it hosts, so the wrapper type never
            // reaches the supported check itself.
            control = (control as PeldevioWindowsFormsHost).Control;
         }

         var controlType = control.GetType();

         // The runtime type is mapped through the control-info redirect to its create type before
         // any check.
         var remoteEditorType = GetCreateType(controlType.FullName, controlType.Assembly.Location);

         //this is supposed to check if the reference of the type (e.g. the assembly) is supported by the target, regardless of whether it is supported on the terminal. Check CheckActiveTargetSupportNotes for more informations.
         if (!_remoteHelper.IsControlType(remoteEditorType.FullName, remoteEditorType.Assembly.Location))
         {
            // Types the helper does not treat as controls count as supported and add nothing to
            // the list.
            return true;
         }

         bool isControlSupported = (this as Interfaces.IReflectionOnlyService).IsControlTypeSupported(remoteEditorType);
         if (!isControlSupported)
         {
            // The list receives the runtime type of the control, not the redirected create type,
            // and a failed group does not descend into its items.
            unsupportedTypes.Add(controlType);
            return false;
         }

         if (control is IGroup)
         {
            foreach (var innerControl in (control as IGroup).Items)
            {
               // The &= does not short-circuit, so every item is checked and every unsupported
               // type collected; a group with items [ok, bad1, bad2] adds bad1 and bad2 and
               // returns false.
               isControlSupported &= (this as Interfaces.IReflectionOnlyService).IsControlSupported(innerControl, ref unsupportedTypes);
            }
         }

         return isControlSupported;
      }

      bool Interfaces.IReflectionOnlyService.IsControlSupported(object control, ref IList<Type> unsupportedTypes)
      {
         return IsControlSupported(control, ref unsupportedTypes);
      }

      bool Interfaces.IReflectionOnlyService.IsAssignableFrom(string fullTypeName, string assemblyFilePath, string fullBaseTypeName, string baseAssemblyFilePath)
      {
         return IsAssignableFrom(fullTypeName, assemblyFilePath, fullBaseTypeName, baseAssemblyFilePath);
      }

      protected virtual void Dispose(bool disposing)
      {
         // Only the disposing path unloads the domain; a call with false does nothing.
         if (disposing)
         {
            _UnloadReflectionHelperAppDomain();
         }
      }

      #region IReflectionOnlyService

      /// <summary>
      ///   This implementation should only get called for types of Control, Data and Device
      /// </summary>
      /// <param name="type">the type</param>
      /// <param name="propertyName">the name of the property</param>
      /// <param name="defined">true if the value is defined</param>
      /// <returns>true if the property is supported</returns>
      bool Interfaces.IReflectionOnlyService.IsSupportedInCF(Type type, string propertyName, out bool defined)
      {
         // The type is first mapped to its create type, then the answer comes from or goes into
         // _propertyIsSupportedInCFCache.
         return _GetIsSupported(type, propertyName, out defined);
      }

      #endregion

      protected virtual bool IsAssignableFrom(string fullTypeName, string assemblyFilePath, string fullBaseTypeName, string baseAssemblyFilePath)
      {
         var remoteType = GetCreateType(fullTypeName, assemblyFilePath);
         // Only the derived side is redirected to its create type; the base type name and path are
         // passed unchanged.
         return _remoteHelper.IsAssignableFrom(remoteType.FullName, remoteType.Assembly.Location, fullBaseTypeName, baseAssemblyFilePath);
      }


      PropertyInfo _GetProperty(Interfaces.IRemoteType remoteType, string name)
      {
         // No separator is used, so the key is the three strings run together; there is no lock
         // around this cache.
         string propertyCacheKey = remoteType.FullName + remoteType.Assembly.Location + name;

         if (!_propertyCache.TryGetValue(propertyCacheKey, out var property))
         {
            property = _remoteHelper.GetProperty(remoteType.FullName, remoteType.Assembly.Location, name);
            _propertyCache.Add(propertyCacheKey, property);
         }

         return property;
      }


      bool _GetIsSupported(Type remoteType, string name, out bool defined)
      {
         var type = GetCreateType(remoteType.FullName, remoteType.Assembly.Location);
         return _IsSupportedInCF(type, name, out defined);
      }

      bool _IsSupportedInCF(Interfaces.IRemoteType remoteType, string name, out bool defined)
      {
         string propertyCacheKey = remoteType.FullName + remoteType.Assembly.Location + name;

         // On a hit, defined comes from Item1 and the result from Item2, matching the order the
         // pair is stored in below.
         if (_propertyIsSupportedInCFCache.TryGetValue(propertyCacheKey, out var value))
         {
            defined = value.Item1;
            return value.Item2;
         }

         // Get Value
         bool isSupported = _remoteHelper.IsSupportedInCF(remoteType.FullName, remoteType.Assembly.Location, name, out defined);

         // Store Value
         _propertyIsSupportedInCFCache.Add(propertyCacheKey, (defined, isSupported));

         return isSupported;
      }

      void IDisposable.Dispose()
      {
         Dispose(true);
      }

      private sealed class FeatureProvider
      {
         /// <summary>
         /// The feature flag is read once here and never re-evaluated.
         /// </summary>
         public FeatureProvider(IFeatureSecurityServiceIde service)
         {
            DisableGapsFilteringFeatureActivated = service.IsActivated<DisableGapsFilteringFeature>();
         }

         public bool DisableGapsFilteringFeatureActivated { get; private set; }
      }
   }
}
