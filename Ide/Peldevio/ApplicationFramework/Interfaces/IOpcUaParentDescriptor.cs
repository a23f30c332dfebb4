namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract OpcUaParentDescriptor implements; the members its callers use.
    /// </summary>
    public interface IOpcUaParentDescriptor
    {
        string Name { get; set; }
        IOpcUaParentDescriptor ParentDescriptor { get; set; }
    }
}
