// Stand-in for Microsoft.Practices.Composite.Presentation.Events.CompositeWpfEvent<TPayload> (Prism's Composite Application Library, not served): the older base of an event class carrying a payload.
namespace Microsoft.Practices.Composite.Presentation.Events
{
    public class CompositeWpfEvent<TPayload> : Prism.Events.EventBase
    {
    }
}
