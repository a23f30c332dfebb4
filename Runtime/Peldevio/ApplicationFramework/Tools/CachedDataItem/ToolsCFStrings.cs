using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.CachedDataItem
{
    /// <summary>
    /// How cached tags are named to the proxy factory: the tag under the root component of the tags.
    /// </summary>
    public static class ToolsCFStrings
    {
        public const string ToolsCF_Cache_Script_TagPathFormat = "{0}" + StringConstants.ObjectNameSeparator + "{1}";

        public const string ToolsCF_Cache_Script_TagRootDomain = StringConstants.Tags;
    }
}
