/*
 * Marks an item with a settable flag that says whether it is public.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IPublic
    {
        bool IsPublic { get; set; }
    }
}
