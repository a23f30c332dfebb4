namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A screen item whose alias instances give the screen more than one instance name; the build
    /// writes an indexer type for such a screen.
    /// </summary>
    public interface IScreenDesignerRedundantData
    {
        string[] RedundantInstanceNames { get; }
    }
}
