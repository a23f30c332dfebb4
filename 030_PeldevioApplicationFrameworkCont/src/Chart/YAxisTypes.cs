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
    }
}
