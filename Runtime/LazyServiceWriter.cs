using Core.Api.Service;
using Core.Api.Utilities;

/// <summary>Passes values on to a lazily resolved channel service.</summary>
internal sealed class LazyServiceWriter
{
    private readonly ILazy<IChannelInfo> controlAdapter;

    /// <summary>Create LazyServiceWriter using the service container</summary>
    public LazyServiceWriter()
        : this(ServiceContainerCF.GetServiceLazy<IChannelInfo>())
    {
    }

    /// <summary>Create LazyServiceWriter with the given service.</summary>
    internal LazyServiceWriter(ILazy<IChannelInfo> controlAdapter)
    {
        this.controlAdapter = controlAdapter;
    }

    /// <summary>Set the value on channel 0</summary>
    public void SetValue(double value) => controlAdapter.Value.SetThreshold(0, value);
}
