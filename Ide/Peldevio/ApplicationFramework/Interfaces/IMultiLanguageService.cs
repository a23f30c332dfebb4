namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The multi-language service of the desktop (IDE and PC runtime): the languages of the project,
    /// the current language and the translated texts.
    /// </summary>
    public interface IMultiLanguageService : IMultiLanguageServiceCF
    {
    }
}
