/*
 * Builds and runs MEF composition over the configured module directories. Callers register values
 * with Add, which places them in one shared batch. Compose then builds a new container and adds
 * the root object to that same batch before composing, so every value added earlier takes part in
 * the composition. The container draws on one directory catalog per module configuration, and each
 * of these wraps its accepted assemblies in feature-filtered catalogs created through
 * CreateDiscovery. Composition failures are raised through the OnCompositionException event rather
 * than thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using Core.Api.Tools;
using Core.Engine.DI.Configuration;
using Core.Utilities.Assertion;
using Resources;

[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
internal sealed class MefCatalogService : IMefCatalogService
{
    private readonly string directoryReplace;

    private readonly ModuleConfigurations moduleConfiguration;

    /// <summary>
    /// Created once and not cleared anywhere in this class, so parts added before one Compose
    /// remain in the batch for later ones.
    /// </summary>
    private readonly CompositionBatch batch;

    /// <summary>
    /// The composition container of this service.
    /// </summary>
    private CompositionContainer compositionContainer;

    /// <summary>
    /// An event to notify others of composition / catalog
    /// exceptions.
    /// </summary>
    private EventHandler<ExceptionEventArgs> onCompositionException;

    private readonly object syncRoot = new object();

    public MefCatalogService(string directoryReplace, ModuleConfigurations moduleConfiguration)
    {
        Assert.IsNotNull(directoryReplace, LogMessagesResources.Assert_Arguments);

        Assert.IsNotNull(moduleConfiguration, LogMessagesResources.Assert_Arguments);

        this.directoryReplace = directoryReplace;

        this.moduleConfiguration = moduleConfiguration;
        this.batch = new CompositionBatch();
    }

    private void Compose(object root)
    {
        // CreateContainer already stores the new container in the field, so the assignment below
        // only repeats it.
        var container = CreateContainer();
        this.compositionContainer = container;

        AttributedModelServices.AddPart(this.batch, root);

        try
        {
            this.compositionContainer.Compose(this.batch);
        }
        catch (CompositionException e)
        {
            // Only a CompositionException is routed to subscribers, and any other exception still
            // reaches the caller.
            this.onCompositionException.Fire(this, new ExceptionEventArgs(e));
        }
    }

    /// <summary>
    /// Gets the catalogs of the composition container of this service.
    /// </summary>
    /// <value>The catalogs of the container, or null if there is no container yet.</value>
    private ICollection<ComposablePartCatalog> CompositionCatalog
    {
        get
        {
            lock (this.syncRoot)
            {
                if (this.compositionContainer != null)
                {
                    // The cast holds because CreateContainer, the only place a container is
                    // created here, always builds it over an AggregateCatalog.
                    return ((AggregateCatalog)this.compositionContainer.Catalog).Catalogs;
                }

                return null;
            }
        }
    }

    /// <summary>
    /// Finds an already registered catalog for an assembly.
    /// </summary>
    private FeatureSecurityCatalog FindDiscovery(AssemblyName assemblyName)
    {
        FeatureSecurityCatalog catalog;
        lock (this.syncRoot)
        {
            if (this.CompositionCatalog != null)
            {
                // Matching uses the full assembly name, so two versions of the same assembly never
                // share a catalog. Only the direct children of the aggregate are searched.
                catalog = this.CompositionCatalog.OfType<FeatureSecurityCatalog>().FirstOrDefault(x => x.SourceAssemblyName.FullName == assemblyName.FullName);
                if (catalog != null)
                {
                    return catalog;
                }
            }
        }

        return null;
    }

    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
    private FeatureSecurityCatalog CreateDiscovery(AssemblyName assemblyName)
    {
        // This runs during directory discovery inside CreateContainer, before the new container is
        // stored. The lookup therefore searches the previously stored container, or finds nothing
        // on the first build.
        FeatureSecurityCatalog loadingCatalog = this.FindDiscovery(assemblyName);
        if (loadingCatalog == null)
        {
            loadingCatalog = new FeatureSecurityCatalog(new PartsFileCatalog(assemblyName), assemblyName);
        }

        return loadingCatalog;
    }

    private void Add<T>(T value)
        where T : class
    {
        Assert.IsNotNull(value, LogMessagesResources.Assert_Arguments);
        AttributedModelServices.AddExportedValue(this.batch, value);
    }

    private CompositionContainer CreateContainer(params ExportProvider[] exportProviders)
    {
        AggregateCatalog aggregateCatalog = new AggregateCatalog();

        foreach (ModuleConfiguration moduleConfiguration in this.moduleConfiguration.Configurations)
        {
            Func<AssemblyName, bool> filter = _ => true;
            // Without a FilterType, every assembly in the folder is accepted.
            if (false == string.IsNullOrEmpty(moduleConfiguration.FilterType))
            {
                // Passing true makes a type name that cannot be resolved throw an exception
                // instead of returning null.
                var moduleFilterType = Type.GetType(moduleConfiguration.FilterType, true);
                var moduleFilter = Activator.CreateInstance(moduleFilterType) as IModuleFilter;
                filter = name => moduleFilter.IsMatch(name);
            }

            // A configured path that contains the shared-directory macro gets that macro replaced
            // with directoryReplace, and any other path is used unchanged.
            string moduleConfigurationPath = moduleConfiguration.Path.Replace(MacroPathSupport.SharedDirectoryMacro, this.directoryReplace);

            // Passing false means per-file discovery errors are logged as warnings instead of
            // being dropped silently.
            aggregateCatalog.Catalogs.Add(new DirectoryAssemblyCatalog(this.CreateDiscovery, moduleConfigurationPath, filter, false));
        }

        // The export providers are consulted alongside the catalog, and the internal Compose
        // passes none.
        this.compositionContainer = new CompositionContainer(aggregateCatalog, exportProviders);

        return this.compositionContainer;
    }

    /// <summary>
    /// An exception occurred while composing or expanding a module.
    /// </summary>
    event EventHandler<ExceptionEventArgs> IMefCatalogService.OnCompositionException
    {
        add
        {
            this.onCompositionException += value;
        }

        remove
        {
            this.onCompositionException -= value;
        }
    }

    [DebuggerStepThrough]
    void IMefCatalogService.Compose(object root)
    {
        this.Compose(root);
    }

    [DebuggerStepThrough]
    void IMefCatalogService.Add<T>(T value) => this.Add<T>(value);

    [DebuggerStepThrough]
    CompositionContainer IMefCatalogService.CreateContainer(params ExportProvider[] exportProviders)
    {
        return this.CreateContainer(exportProviders);
    }
}
