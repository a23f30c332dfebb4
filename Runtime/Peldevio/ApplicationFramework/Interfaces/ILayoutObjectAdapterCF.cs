namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Position and size of a layout object.
    /// </summary>
    public interface ILayoutObjectAdapterCF
    {
        double Left { get; set; }

        double Top { get; set; }

        double Width { get; set; }

        double Height { get; set; }
    }
}
