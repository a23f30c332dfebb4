/*
 * Extends the date-time roller with a drop-down button width, a drop-down background colour and an
 * arrow box width.
 */
using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls.DateTimePicker
{
    public interface IDateTimePicker : DateTimeRoller.IDateTimeRoller
    {
        int DropDownButtonWidth
        {
            get;
            set;
        }

        Color DropDownBackColor
        {
            get;
            set;
        }

        int ArrowBoxWidth
        {
            get;
            set;
        }
    }
}
