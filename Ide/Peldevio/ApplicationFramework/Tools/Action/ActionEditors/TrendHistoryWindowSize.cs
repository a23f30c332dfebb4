namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    /// <summary>
    /// Height of the trend viewer history action editor: two rows (trend viewer and mode pickers),
    /// as the recipe action editor's two rows.
    /// </summary>
    public static class TrendHistoryWindowSize
    {
        public const int NormalHeight = 110;
    }
}
