/*
 * Finds control types that can be placed in a toolbox. For each assembly it asks a reflection-only
 * service for the exported control types, looking them up in a given AppDomain, then filters those
 * types and sorts them by name. Assembly names come either from _gac.GetNewestAssemblyNames or
 * from a list the caller supplies. The multi-assembly methods are lazy iterators that yield one
 * sequence per assembly and stop quietly once cancellation is requested. The explicit interface
 * members only forward to protected virtual methods, so subclasses can override the behavior.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Toolbox.Model
{
   public class ControlBrowser : IDisposable, IControlBrowser
   {
      private readonly IGAC _gac;
      private ITypeListService _typeListService;
      private ITargetService _targetService;
      private IReflectionOnlyService _reflectionOnlyService;

      private static readonly ILog _logger = LogManager.GetLogger(typeof(ControlBrowser));
      /// <summary>
      /// Supplied by the caller and passed to the reflection-only service on every inspection; this
      /// class never creates or unloads it.
      /// </summary>
      private readonly AppDomain _appDomain;

      public ControlBrowser(AppDomain appDomain)
      {
         var dotNetFactory = new GACFactory();
         _gac = dotNetFactory.CreateGAC();
         _appDomain = appDomain;
      }

      private AppDomain CreateAppDomain()
      {
         var setup = new AppDomainSetup();
         setup.PrivateBinPath = AppDomain.CurrentDomain.SetupInformation.PrivateBinPath;
         setup.ApplicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
         setup.LoaderOptimization = LoaderOptimization.SingleDomain;
         return AppDomain.CreateDomain("ControlBrowser", null, setup);
      }

      /// <summary>
      /// Resolved on first access and cached afterwards. Unlike the other two lookups, it uses
      /// GetService rather than GetServiceSafe.
      /// </summary>
      private IReflectionOnlyService ReflectionOnlyService
      {
         get
         {
            if (_reflectionOnlyService == null)
            {
               _reflectionOnlyService = ServiceContainerCF.GetService<IReflectionOnlyService>();
            }

            return _reflectionOnlyService;
         }
      }

      /// <summary>
      /// A null lookup result is not remembered, so the container is queried again on each access
      /// until a service is found or one is assigned through the setter.
      /// </summary>
      public ITypeListService TypeListService
      {
         get
         {
            if (_typeListService == null)
            {
               _typeListService = ServiceContainerCF.GetServiceSafe<ITypeListService>();
            }
            return _typeListService;
         }

         set { _typeListService = value; }
      }

      /// <summary>
      /// The setter lets a caller supply the service directly instead of relying on the container
      /// lookup.
      /// </summary>
      private ITargetService TargetService
      {
         get
         {
            if (_targetService == null)
            {
               _targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
            }
            return _targetService;
         }
         set { _targetService = value; }
      }

      /// <summary>
      /// As an iterator, nothing runs until the caller enumerates. Cancellation is checked before
      /// each assembly and ends the sequence without throwing, and sequences already yielded stay
      /// with the caller.
      /// </summary>
      protected virtual IEnumerable<IEnumerable<IRemoteType>> GetControlsInGAC(CancellationToken cancellationToken)
      {
         foreach (var assemblyName in _gac.GetNewestAssemblyNames(string.Empty, ProcessorArchitectures.All))
         {
            if (cancellationToken.IsCancellationRequested)
            {
               yield break;
            }
            var types = GetControlsInAssembly(assemblyName);
            yield return types;
         }
      }

      /// <summary>
      /// Expands one name into every matching name from _gac and concatenates the control types of
      /// each. A name with no match yields an empty list.
      /// </summary>
      protected virtual IEnumerable<IRemoteType> GetControlsInAssembly(string assemblyName)
      {
         var result = new List<IRemoteType>();
         foreach (var name in _gac.GetNewestAssemblyNames(assemblyName, ProcessorArchitectures.All))
         {
            var exportedControlTypes = GetControlsInAssembly(name);

            result.AddRange(exportedControlTypes);
         }
         return result;
      }

      protected virtual IEnumerable<IRemoteType> GetControlsInAssembly(AssemblyName assemblyName)
      {
         IRemoteType[] exportedControlTypes = null;

         // Only TypeLoadException is caught and logged. The result then stays null, so an empty
         // array is returned, while any other exception reaches the caller.
         try
         {
            exportedControlTypes = ReflectionOnlyService.GetExportedControlTypes(assemblyName, _appDomain);
         }
         catch (TypeLoadException typeLoadException)
         {
            _logger.Error("Could not load all control types", typeLoadException);
         }

         if (exportedControlTypes == null)
         {
            return new RemoteType[0];
         }

         // Where and OrderBy are deferred, so IsSupported, and with it the current target and the
         // type list, is evaluated when the caller enumerates rather than here.
         return exportedControlTypes.Where(a => IsSupported(a)).OrderBy(x => x.Name);
      }

      /// <summary>
      /// Follows the same lazy, cancellable pattern as GetControlsInGAC, yielding one inner
      /// sequence per supplied name, each resolved through the string overload.
      /// </summary>
      protected virtual IEnumerable<IEnumerable<IRemoteType>> GetControlsInAssemblies(IEnumerable<string> assemblyNames,
         CancellationToken cancellationToken)
      {
         foreach (var assemblyName in assemblyNames)
         {
            if (cancellationToken.IsCancellationRequested)
            {
               yield break;
            }

            var types = GetControlsInAssembly(assemblyName);
            yield return types;
         }
      }

      /// <summary>
      /// For example, a concrete class with a parameterless constructor returns true on a
      /// non-CompactFramework target when there is no type list service. On a CompactFramework
      /// target, the same class returns false if IsSupportedInCF is false.
      /// </summary>
      private bool IsSupported(IRemoteType type)
      {
         if (type.IsAbstract || type.IsInterface || !type.HasDefaultConstructor)
         {
            return false;
         }

         var targetService = TargetService;
         if (targetService != null &&
             targetService.CurrentTarget.Id == Core.Api.Platform.TargetPlatform.CompactFramework &&
             !type.IsSupportedInCF)
         {
            return false;
         }

         var typeListService = TypeListService;
         // When the service exists, it gives the final answer from the assembly-qualified name,
         // which can override every check above.
         if (typeListService != null)
         {
            return typeListService.IsControlTypeSupported(type.AssemblyQualifiedName);
         }
         return true;
      }

      #region Implementation of IDisposable

      /// <summary>
      /// Releases nothing in this class and serves as an override point for subclasses.
      /// </summary>
      protected virtual void Dispose(bool isDisposing)
      {

      }

      void IDisposable.Dispose()
      {
         Dispose(true);
      }

      #endregion

      #region Implementation of IControlBrowser

      /// <summary>
      /// Passing CancellationToken.None makes the iteration run over every assembly.
      /// </summary>
      IEnumerable<IEnumerable<IRemoteType>> IControlBrowser.GetControlsInGAC()
      {
         return GetControlsInGAC(CancellationToken.None);
      }

      IEnumerable<IEnumerable<IRemoteType>> IControlBrowser.GetControlsInGAC(CancellationToken cancellationToken)
      {
         return GetControlsInGAC(cancellationToken);
      }

      IEnumerable<IRemoteType> IControlBrowser.GetControlsInAssembly(string assemblyName)
      {
         return GetControlsInAssembly(assemblyName);
      }

      IEnumerable<IRemoteType> IControlBrowser.GetControlsInAssembly(AssemblyName assemblyName)
      {
         return GetControlsInAssembly(assemblyName);
      }

      IEnumerable<IEnumerable<IRemoteType>> IControlBrowser.GetControlsInAssemblies(IEnumerable<string> assemblyNames)
      {
         return GetControlsInAssemblies(assemblyNames, CancellationToken.None);
      }

      IEnumerable<IEnumerable<IRemoteType>> IControlBrowser.GetControlsInAssemblies(IEnumerable<string> assemblyNames,
         CancellationToken cancellationToken)
      {
         return GetControlsInAssemblies(assemblyNames, cancellationToken);
      }

      #endregion
   }
}
