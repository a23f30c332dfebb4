/*
 * Exposes a settable visibility flag for a group item.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IGroupItemCollapsible
    {
        bool IsVisible { get; set; }
    }
}
