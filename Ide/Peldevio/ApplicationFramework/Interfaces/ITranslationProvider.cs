using System.Collections.Generic;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A machine translation back end. from and to are language codes taken from GetLanguages.
    /// </summary>
    public interface ITranslationProvider
    {
        string Name { get; }

        string UserKey { get; set; }

        string Secret { get; set; }

        string[] GetLanguages();

        // Translate a single sentence / phrase
        string Translate(string text, string from, string to);

        // Translate multiple sentences / phrase in a single query as this could be faster for a few implementations.
        List<string> Translate(List<string> texts, string from, string to);

        // What the translation dialog shows and stores of the chosen provider.
        string UserKeyCaption { get; }

        bool SecretIsUsed { get; }

        string Url { get; }

        ImageSource GetTranslationProviderImage();

        void SaveKeyToRegistry();
    }
}
