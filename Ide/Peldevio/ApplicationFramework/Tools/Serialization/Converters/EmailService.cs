namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// The e-mail device file's root element; no code shows its name, so it holds its own.
    /// </summary>
    internal static class EmailService
    {
        public const string TagNameConstant = nameof(TagNameConstant);
    }
}
