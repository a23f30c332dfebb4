/*
 * Wraps a control type as a screen designer toolbox entry and keeps the item's display name equal
 * to the type's short name.
 */
using System;
using System.Drawing.Design;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign
{
    public class ScreenDesignerToolboxItem : ToolboxItem
    {
        public Type ControlType
        {
            get
            {
                return controlType;
            }

            set
            {
                if (controlType == value)
                {
                    return;
                }

                controlType = value;
                this.DisplayName = controlType.Name;
            }
        }

        Type controlType;

        public ScreenDesignerToolboxItem(Type controlType) : base(controlType)
        {
            // Runs the setter so DisplayName becomes the type's short name, such as Button for
            // System.Windows.Forms.Button.
            ControlType = controlType;
        }
    }
}
