/*
 * An undo unit that takes child units through RegisterUndoUnit, counts them and can be closed,
 * optionally with a registration flag.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IParentUndoUnit : IUndoUnit
    {
        int UndoUnitCount { get; }
        bool Closed { get; }

        void Close();
        void Close(bool registerUndoUnit);
        void RegisterUndoUnit(IUndoUnit m_UndoUnit);
    }
}
