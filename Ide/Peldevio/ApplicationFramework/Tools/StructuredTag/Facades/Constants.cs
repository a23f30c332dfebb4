namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Facades
{
    /// <summary>
    /// Names the structured viewers' facades give their entities. No code shows the iX type name's
    /// prefix, so it stands as the member is named.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The prefix of a structured type's iX type name.
        /// </summary>
        public const string IXTypeBase = nameof(IXTypeBase);
    }
}
