namespace Peldevio.ApplicationFramework.Controls.Chart
{
    /// <summary>
    /// Selects which value axis a series is scaled against; Y1 is the primary axis and the zero
    /// default.
    /// </summary>
    public enum YAxisTypes
    {
        Y1 = 0,
        Y2,

        // The names the desktop chart and its series use: the series' left axis is the CF series' default, Y1.
        Left = Y1,
        Y1Axis = Y1,
        Y2Axis = Y2,
    }
}
