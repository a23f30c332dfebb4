namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The background fill settings of a button.
    /// </summary>
    public interface IButtonBackgroundFillInfo : IBrushInfo
    {
    }
}
