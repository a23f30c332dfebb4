using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Sets the buttons a designer view control shows, through one action per kind of item.
    /// </summary>
    public interface IDesignerViewControlService
    {
        /// <summary>
        /// Runs the action registered for the control's identifier.
        /// </summary>
        void SetButtonStates(IDesignerViewControl designerViewControl);

        /// <summary>
        /// Registers the action for an identifier, replacing one of the same or lower priority.
        /// </summary>
        void ReplaceSetButtonStatesAction(string identifier, Action<IDesignerViewControl> setButtonStatesAction, ButtonStateActionPriority buttonStateActionPriority);
    }
}
