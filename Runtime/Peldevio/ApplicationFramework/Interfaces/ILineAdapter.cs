namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Script object of a line: its two end points.
    /// </summary>
    public interface ILineAdapter
    {
        int X1 { get; set; }

        int Y1 { get; set; }

        int X2 { get; set; }

        int Y2 { get; set; }
    }
}
