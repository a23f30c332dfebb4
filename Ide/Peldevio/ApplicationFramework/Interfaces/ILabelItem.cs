/*
 * Exposes settable auto-size and auto-stretch-font flags for a label.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ILabelItem
    {
        bool AutoSize { get; set; }
        bool AutoStretchFont { get; set; }
    }
}
