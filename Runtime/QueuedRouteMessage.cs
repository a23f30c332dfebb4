using Peldevio.ApplicationFramework.Interfaces;

/// <summary>
/// An alarm event queued for delivery along a route
/// </summary>
internal sealed class QueuedRouteMessage
{
    public ITransferAlarmEvent AlarmEvent { get; set; }
    public IRoute Route { get; set; }
}
