namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Blueprints
{
    /// <summary>
    /// The core component token the core version converter writes into a designer's objects: the
    /// manifest name and the framework version. No code shows either, so the name holds its own and
    /// the token takes the plain "name, Version=version" form.
    /// </summary>
    internal static class ComponentManifestConstants
    {
        public const string CoreManifestNameString = nameof(CoreManifestNameString);
        public const string CoreVersionFormat = "{0}, Version={1}";
    }

    /// <summary>
    /// The serialized object attribute holding its component token; no code shows it, so it holds its own name.
    /// </summary>
    internal static class XmlSerulizationCommon
    {
        public const string ComponentModelToken = nameof(ComponentModelToken);
    }
}
