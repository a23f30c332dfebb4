using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// The tools' message strings by key, looked up in the IDE's text table; a key with no text there
    /// is handed back as it is.
    /// </summary>
    public sealed class ToolsResourceStringLoader
    {
        private static readonly ToolsResourceStringLoader instance = new ToolsResourceStringLoader();

        private ToolsResourceStringLoader()
        {
        }

        public static ToolsResourceStringLoader GetInstance()
        {
            return instance;
        }

        public string GetString(string key)
        {
            return TextsIde.ResourceManager.GetString(key, TextsIde.Culture) ?? key;
        }
    }
}
