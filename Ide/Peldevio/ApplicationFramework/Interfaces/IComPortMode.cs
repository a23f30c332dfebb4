/*
 * Names a port mode with a settable id and an array of other ids.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IComPortMode
    {
        string Name { get; set; }
        int Id { get; set; }
        int[] DisableIDs { get; set; }
    }
}
