namespace Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc
{
    /// <summary>
    /// The contract Conflict implements; the members its callers use.
    /// </summary>
    public interface IConflict
    {
        string Name { get; }
        ConflictEvaluationResult ConflictType { get; }
        string GetConflictMessage();
    }
}
