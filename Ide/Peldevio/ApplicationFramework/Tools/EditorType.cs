namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// Where a designer's editor is shown; editors are ordered by this first.
    /// </summary>
    public enum EditorType
    {
        Panel0,
        Tab,
    }
}
