/*
 * Groups the project runtime settings and the system settings behind one interface.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISettings
    {
        IProjectRunTimeSettings ProjectSettings { get; }
        ISystemSettings SystemSettings { get; }
    }
}
