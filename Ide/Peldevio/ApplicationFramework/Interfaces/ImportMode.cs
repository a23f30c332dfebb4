namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// How imported items are merged with the existing ones.
    /// </summary>
    public enum ImportMode
    {
        CheckEquality,
        UpdateExisting,
        AppendNew,
        SingleImport
    }
}
