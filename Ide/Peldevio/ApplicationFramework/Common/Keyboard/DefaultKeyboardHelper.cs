namespace Peldevio.ApplicationFramework.Common.Keyboard
{
    /// <summary>
    /// Names of the Chinese keyboard layouts and iQQi input contexts the IDE keyboard helper
    /// filters out; no layout file or other code names them, so each stands as its own name.
    /// </summary>
    public static class DefaultKeyboardHelper
    {
        public const string SimplifiedChineseLanguageMode = "SimplifiedChineseLanguageMode";
        public const string TraditionalChineseLanguageMode = "TraditionalChineseLanguageMode";
        public const string TraditionalChineseQpQpInputContext = "TraditionalChineseQpQpInputContext";
        public const string SimplifiedChineseQpQpInputContext = "SimplifiedChineseQpQpInputContext";
    }
}
