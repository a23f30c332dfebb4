// Stand-in for Prism.Events.EventBase/PubSubEvent<TPayload> (Prism, not served): the base of an event class carrying a payload; the IDE's event broker keys its subjects by the event class.
namespace Prism.Events
{
    public abstract class EventBase
    {
    }

    public class PubSubEvent<TPayload> : EventBase
    {
    }
}
