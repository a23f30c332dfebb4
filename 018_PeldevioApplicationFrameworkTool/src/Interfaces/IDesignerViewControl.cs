using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>The button bar over a designer view's grid, whose buttons are shown per designed type.</summary>
    public interface IDesignerViewControl
    {
        /// <summary>The full name of the designed component's type; the button-state actions are keyed by it.</summary>
        string Identifier { get; }

        Control Parent { get; }

        bool ShowImportExportButtons { get; set; }

        bool ShowSettingsButton { get; set; }

        bool ShowExtraButton { get; set; }

        bool ShowAddButton { get; set; }

        bool ShowDeleteButton { get; set; }
    }

    /// <summary>Sets the buttons of designer view controls by the action registered for their designed type.</summary>
    public interface IDesignerViewControlService
    {
        void SetButtonStates(IDesignerViewControl designerViewControl);

        void ReplaceSetButtonStatesAction(string identifier, Action<IDesignerViewControl> setButtonStatesAction, ButtonStateActionPriority buttonStateActionPriority);
    }
}
