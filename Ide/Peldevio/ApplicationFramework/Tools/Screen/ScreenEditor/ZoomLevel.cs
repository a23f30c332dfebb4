namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor
{
    /// <summary>
    /// One preset entry of the zoom list: the text shown and the zoom value it stands for.
    /// </summary>
    public class ZoomLevel
    {
        /// <summary>
        /// Gets or sets the text shown in the zoom list.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the zoom value of the entry.
        /// </summary>
        public double Zoom { get; set; }
    }
}
