/*
 * Feature for the XAML editor holder whose enabled state is set at construction.
 */
namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Features
{
	public class XamlEditorHolderFeature : global::Peldevio.ApplicationFramework.Common.Features.Feature
	{
        public XamlEditorHolderFeature( bool isEnabled )
            : base( false, isEnabled )
        { }
    }
}
