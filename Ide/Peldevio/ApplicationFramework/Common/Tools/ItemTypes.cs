namespace Peldevio.ApplicationFramework.Common.Tools
{
    /// <summary>
    /// Type names of project items, for Type.GetType.
    /// </summary>
    public static class ItemTypes
    {
        public const string Screens = TagConstants.ScreenDesignerTypeName;
    }
}
