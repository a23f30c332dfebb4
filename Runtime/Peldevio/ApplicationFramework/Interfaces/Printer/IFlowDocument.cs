namespace Peldevio.ApplicationFramework.Interfaces.Printer
{
    /// <summary>
    /// A document to be printed; PageOrientation overrides the printer's own orientation.
    /// </summary>
    public interface IFlowDocument
    {
        OrientationType PageOrientation { get; }
    }
}
