namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// This is a text output element that can hold several texts at once. For every text the conditions for its usage are defined in an interval. Depending on the condition, the first/second or a third text is output.
    /// </summary>
    public class MultiTextOutCF : MultiTextBaseCF
    {
    }
}
