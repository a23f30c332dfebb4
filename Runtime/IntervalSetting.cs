/*
 * Holds one TimeSpan interval that callers can read and replace without validation.
 */
using System;
internal sealed class IntervalSetting
{
    #region Properties

    public TimeSpan Interval
    {
        get{return this.interval;}
        set{this.interval=value;}
    }

    #endregion

    private TimeSpan interval;
}
