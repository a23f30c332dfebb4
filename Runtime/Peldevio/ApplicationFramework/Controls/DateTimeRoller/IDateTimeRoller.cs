/*
 * Describes a roller that edits a DateTime Value and raises ValueChanged. It formats the value
 * through DateTimePickerFormat and CustomFormat and has a DefaultValueColor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.DateTimeRoller
{
    public interface IDateTimeRoller : RollerPanel.IRollerPanelBase
    {
        event EventHandler ValueChanged;

        DateTime Value
        {
            get;
            set;
        }

        DateTimePickerFormat Format 
        { 
            get; 
            set; 
        }

        string CustomFormat
        {
            get; 
            set;
        }

        Color DefaultValueColor
        {
            get; 
            set;
        }
    }
}
