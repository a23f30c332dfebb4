namespace Peldevio.ApplicationFramework.Interfaces.CrossReference
{
    /// <summary>
    /// One named value of a designer project item's metadata.
    /// </summary>
    public interface IDesignerProjectItemMetadataDetail
    {
        string Key { get; }

        string Value { get; }
    }
}
