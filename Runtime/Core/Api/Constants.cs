namespace Core.Api
{
    /// <summary>
    /// Keys under which designers store their grid layouts (formatted with the designer's name).
    /// </summary>
    public static class Constants
    {
        public const string DesignerLayoutKey = "DesignerLayoutKey";

        public const string DesignerDetailLayoutKey = "DesignerDetailLayoutKey";
    }
}
