/*
 * Pairs a settable event name with a settable method name.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IEventHandlerInfo
    {
        string EventName { get; set; }
        string MethodName { get; set; }
    }
}
