/*
 * Describes a message receiver by a short display text and fuller details.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IReceiver
    {
        string DisplayText { get; }
        string FullDetails { get; }
    }
}
