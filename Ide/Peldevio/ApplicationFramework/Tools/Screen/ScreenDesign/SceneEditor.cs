namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign
{
    /// <summary>
    /// Where the scene editor of a screen designer is placed among its editors: the first tab.
    /// </summary>
    internal static class SceneEditor
    {
        public const global::Peldevio.ApplicationFramework.Tools.EditorType EditorType = global::Peldevio.ApplicationFramework.Tools.EditorType.Tab;

        public const int EditorPosition = 0;
    }
}
