namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Which replaced button-state action of a designer view wins.
    /// </summary>
    public enum ButtonStateActionPriority
    {
        Normal,
        High
    }
}
