/*
 * Exports the feature XML path as the current target's project path, read through a lazily
 * resolved target service.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.Feature;

using System.ComponentModel.Composition;
using Core.Api.Feature;
using Core.Api.ProjectTarget;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;

[Export(typeof(IFeatureXmlPathProvider))]
internal class FeatureServiceXmlPathProvider : ToolBaseIde, IFeatureXmlPathProvider
{
    private readonly ILazy<ITargetService> targetServiceLazy;

    /// <summary>
    /// MEF builds the export through this parameterless constructor, which passes in a lazy target
    /// service.
    /// </summary>
    public FeatureServiceXmlPathProvider() : this(GetServiceLazy<ITargetService>()) {}

    private FeatureServiceXmlPathProvider(ILazy<ITargetService> targetServiceLazy)
    {
        Assert.IsNotNull(targetServiceLazy, $"The provider needs to know where the project is.");
        this.targetServiceLazy = targetServiceLazy;
    }

    /// <summary>
    /// Read on every access, not cached, so switching targets changes the returned path.
    /// </summary>
    string IFeatureXmlPathProvider.Path => targetServiceLazy.Value.CurrentTargetInfo.ProjectPath;
}
