using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

/// <summary>
/// Collects tool types from every imported provider and from providers added at runtime.
/// </summary>
[Export(typeof(Core.Api.RuntimeControl.IRuntimeToolService))]
internal sealed class RuntimeToolRegistry : Core.Api.RuntimeControl.IRuntimeToolService
{
    /// <summary>
    /// The runtime or simulation tool providers.
    /// </summary>
    private readonly List<Core.Api.RuntimeControl.IRuntimeToolProvider> providers;

    /// <summary>Initializes a new instance of the <see cref="RuntimeToolRegistry" /> class.</summary>
    /// <param name="runtimeToolProviders">The runtime tool providers.</param>
    [ImportingConstructor]
    public RuntimeToolRegistry([ImportMany] IEnumerable<Core.Api.RuntimeControl.IRuntimeToolProvider> runtimeToolProviders)
        : base()
    {
        Core.Utilities.Assertion.Assert.IsNotNull(runtimeToolProviders, string.Empty);
        providers = new List<Core.Api.RuntimeControl.IRuntimeToolProvider>();
        // Imported providers are registered in import order. Providers added later are appended,
        // so the list only grows and keeps duplicates.
        runtimeToolProviders.Each(RegisterProvider);
    }

    /// <summary>
    /// Registers a new runtime tool provider to the service.
    /// </summary>
    /// <param name="provider">The provider.</param>
    private void RegisterProvider(Core.Api.RuntimeControl.IRuntimeToolProvider provider)
    {
        providers.Add(provider);
    }

    /// <summary>
    /// Gets the tools required in runtime.
    /// </summary>
    /// <returns>
    /// A list of tool types, sorted by their dependencies.
    /// </returns>
    private IEnumerable<Type> CollectRuntimeTools()
    {
        List<Type> toolTypes = new List<Type>();
        foreach (Core.Api.RuntimeControl.IRuntimeToolProvider provider in providers)
        {
            // A provider with no tools may return null; such providers are skipped instead of
            // failing AddRange.
            if (provider.RuntimeTools != null)
            {
                toolTypes.AddRange(provider.RuntimeTools);
            }
        }

        // Sorted after all providers are merged, so a dependency supplied by one provider is
        // placed before a tool from another provider that depends on it.
        toolTypes = ToolDependencySorter.SortByDependencies(toolTypes).ToList();
        return toolTypes;
    }

    void Core.Api.RuntimeControl.IRuntimeToolService.RegisterRuntimeToolProvider(Core.Api.RuntimeControl.IRuntimeToolProvider provider)
    {
        RegisterProvider(provider);
    }

    /// <summary>
    /// Recomputed on every call, with no caching.
    /// </summary>
    IEnumerable<Type> Core.Api.RuntimeControl.IRuntimeToolService.GetToolsRequiredInRuntime()
    {
        return CollectRuntimeTools();
    }
}
