/*
 * Declares a Begin/End pair with an IsSuppressed flag to query.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISuppressPropertyChanged
    {
        void Begin();
        void End();

        bool IsSuppressed { get; }
    }
}
