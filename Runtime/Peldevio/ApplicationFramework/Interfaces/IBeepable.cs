/*
 * Marks an object that reports whether it should beep.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IBeepable
    {
        bool ShouldBeep { get; }
    }
}
