namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// Where a registered editor is shown: its kind, and its order among editors of that kind.
    /// </summary>
    public sealed class PositioningInfo
    {
        public PositioningInfo(EditorType editorType, int sortOrderHint)
        {
            EditorType = editorType;
            SortOrderHint = sortOrderHint;
        }

        public EditorType EditorType { get; }

        public int SortOrderHint { get; }
    }
}
