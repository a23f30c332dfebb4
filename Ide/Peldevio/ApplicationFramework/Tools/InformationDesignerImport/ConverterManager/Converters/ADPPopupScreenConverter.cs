/*
 * Converts a popup screen element as a graphic block, then marks the current screen window as both
 * a popup and a modal screen, and sizes and positions it from the element's Width, Height, Left
 * and Top values.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverter("ADPPopupScreen")]
    public class ADPPopupScreenConverter : GraphicBlockConverter
    {
        protected override void SetAdditionalProperties(System.Windows.UIElement control)
        {
            base.SetAdditionalProperties(control);
            // This acts on the current root designer's screen window, not on the control that was
            // passed in.
            var screenWindow = ConverterApiService.CurrentScreenRootDesigner.ScreenWindow;
            screenWindow.PopupScreen = true;
            screenWindow.ModalScreen = true;
            var width = GetValueAsInt("Width");
            var height = GetValueAsInt("Height");
            var left = GetValueAsInt("Left");
            var top = GetValueAsInt("Top");
            screenWindow.ScreenSize = new System.Drawing.Size(width, height);
            screenWindow.ScreenPosition = new System.Drawing.Point(left, top);
        }
    }
}
