using System;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF
{
    /// <summary>
    /// Raised by Communication when a schedule has been read from the device.
    /// </summary>
    public delegate void ReadScheduleFinishedEventHandler(object sender, Schedule schedule);

    /// <summary>
    /// Raised by a schedule tab page when its schedule is to be written to the station in e.
    /// </summary>
    public delegate void WriteScheduleEventHandler(object sender, SchedulePropertiesEventArgs e);

    /// <summary>
    /// Raised by the schedule properties dialog when its schedule is to be written.
    /// </summary>
    public delegate void WriteEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Hands on the text typed on the on-screen keyboard.
    /// </summary>
    public delegate void textFromKeyBoard(string text);

    /// <summary>
    /// Tells whether the text typed on the on-screen keyboard is accepted.
    /// </summary>
    public delegate bool validateText(string text);
}
