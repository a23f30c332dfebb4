namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The fill (background brush) settings of an object.
    /// </summary>
    public interface IFillInfo : IBrushInfo
    {
    }
}
