/*
 * Wires the alias services into a service container. One finder instance is registered as a
 * service and is also handed to the renamer. The renamer additionally gets the binding updater and
 * the cross-reference rename and query services.
 */
using System;
using System.ComponentModel.Design;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.Screen.CrossReference;
using Peldevio.ApplicationFramework.Tools.Screen.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.Screen.Alias
{
  static class AliasServiceRegistrator
  {
    public static void Register(IServiceContainer instance)
    {
      var wpfFinder = new WpfBindingFinder();
      var updater = new AliasBindingUpdater();
      // The binding service is passed through GetServiceLazy instead of being resolved here, and
      // the finder wraps the plain WPF binding finder.
      var aliasFinder = new AliasWpfBindingFinder(wpfFinder, ServiceContainerCF.GetServiceLazy<Core.Controls.Api.Bindings.IBindingService>());

      instance.AddService<IFindAliasWpfBindings>(aliasFinder);
      IRenameAliases service = new AliasDefinitionRenamer (aliasFinder, updater,
        ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Interfaces.CrossReference.ICrossReferenceRenameService>(),
        ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Common.CrossReference.ICrossReferenceQueryService>());

      instance.AddService<IRenameAliases>(service);
    }
  }
}
