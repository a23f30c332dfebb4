using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// What a designed item tells the multi language code generation: whether its bindings are
    /// refreshed when the language changes, the generated refresh method's name, and which of
    /// its objects have bindings to refresh.
    /// </summary>
    public interface IMultiLanguageCodeProviderSettings
    {
        bool IsRefreshBindingsRequired { get; }

        string RefreshBindingMethodName { get; }

        IEnumerable<string> GetObjectsThatNeedRefreshedBindings();
    }
}
