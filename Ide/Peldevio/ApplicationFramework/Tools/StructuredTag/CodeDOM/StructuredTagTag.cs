namespace Peldevio.ApplicationFramework.Tools.StructuredTag.CodeDOM
{
    /// <summary>
    /// The prefix a structured tag's generated field name may carry before the tag's name (no code
    /// shows its value, so it stands as its own name).
    /// </summary>
    internal static class StructuredTagTag
    {
        public const string StructuredTagsTagPrefix = "StructuredTagsTagPrefix";
    }
}
