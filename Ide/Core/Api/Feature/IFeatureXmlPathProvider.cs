namespace Core.Api.Feature
{
    /// <summary>
    /// The contract FeatureServiceXmlPathProvider implements; the members its callers use.
    /// </summary>
    public interface IFeatureXmlPathProvider
    {
        string Path { get; }
    }
}
