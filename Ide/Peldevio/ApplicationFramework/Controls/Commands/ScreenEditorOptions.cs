namespace Peldevio.ApplicationFramework.Controls.Commands
{
    /// <summary>
    /// The screen editor's options the designer and its adorners read.
    /// </summary>
    public class ScreenEditorOptions
    {
        public bool ShowToolTips { get; set; }

        public bool ShowSizeAndDistanceInformation { get; set; }

        public bool EnableInplaceEditing { get; set; }
    }
}
