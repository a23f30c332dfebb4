/*
 * Declares a service with an Init call and a HandleSwitchingScreen call that takes the new
 * screen's name and parent screen. It raises ScreenChanging with filter message arguments.
 */
namespace Peldevio.ApplicationFramework.Controls.Screen.Momentary
{
    using System;

    using Peldevio.ApplicationFramework.Controls.Screen.Momentary.MessageFilters;
    using Peldevio.ApplicationFramework.Interfaces;

    public interface IMomentaryServiceCF
    {
        void Init();

        void HandleSwitchingScreen(string newScreenName, ITemplateScreen newParentScreen);

        event EventHandler<ScreenChangeFilterMessageEventArgs> ScreenChanging;
    }
}
