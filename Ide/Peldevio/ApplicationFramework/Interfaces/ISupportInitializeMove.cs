/*
 * Pair of calls, BeginMove then FinalizeMove, around moving an object.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISupportInitializeMove
    {
        void BeginMove();
        void FinalizeMove();
    }
}
