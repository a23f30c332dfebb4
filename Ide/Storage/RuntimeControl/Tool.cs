using System;
using Core.Api.Tools;
using Core.Api.Utilities;
using Storage.Tools;
using Core.Utilities.Assertion;

/// <summary>
/// IDE-aware Tool base. Hosts the IToolIde members and skips service registration,
/// initialization and running when access is denied.
/// </summary>
internal class AccessGatedTool : ToolBase, IToolIde
{
    /// <see cref="Core.Api.Tools.IToolIde.HasAccess"/>
    bool IToolIde.HasAccess => this.HasAccess;

    /// <see cref="Core.Api.Tools.IToolIde.RegisterFeatureAccess"/>
    void IToolIde.RegisterFeatureAccess() => this.RegisterFeatureAccess();

    /// <summary>This Tools views registration</summary>
    protected virtual void RegisterViews(ILazy<IViewRegistry> setup) { }

    /// <summary>The access definitions for this Tool are defined here</summary>
    protected virtual void RegisterFeatureAccess() { }

    /// <summary>Whether this tool's features are accessible.</summary>
    protected virtual bool HasAccess => true;

    #region Services

    /// <see cref="ToolBase.RegisterServices"/>
    protected override void RegisterServices()
    {
        if (false == HasAccess)
        {
            return;
        }

        base.RegisterServices();
    }

    /// <see cref="ToolBase.Init"/>
    protected override void Init()
    {
        if (false == HasAccess)
        {
            return;
        }

        base.Init();

        this.RegisterViews(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IViewRegistry>());
    }

    /// <see cref="ToolBase.Run"/>
    protected override void Run()
    {
        if (false == HasAccess)
        {
            return;
        }

        base.Run();
    }

    /// <summary>
    /// Registers a lazy-resolved service whose value is taken from the given
    /// <see cref="System.Lazy{T}"/> on first use.
    /// </summary>
    protected void RegisterLazyService<T>(Lazy<T> value)
    {
        this.RegisterServiceLazy(() => value.Value);
    }

    /// <summary>
    /// ReplaceService allows a Tool to specify a customized service during Init.
    /// </summary>
    /// <typeparam name="T">The type of service to replace.</typeparam>
    /// <param name="value">New value for the service with type T.</param>
    protected override void ReplaceService<T>(T value)
    {
        Assert.IsNotNull(value, "value");

        Core.Api.Service.ServiceContainerCF.Instance.ReplaceService(typeof(T), value);
    }

    #endregion
}

namespace Storage.RuntimeControl
{
    /// <summary>Tool base whose runtime and UX types are the same.</summary>
    public abstract class RuntimeToolBase<TRuntime> : RuntimeToolBase<TRuntime, TRuntime>
        where TRuntime : ITool
    {
        protected RuntimeToolBase()
        {
        }
    }
}
