/*
 * Exposes ActivateMultiLanguage, which takes no arguments and returns nothing.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IMultiLanguageDesignerService
    {
        void ActivateMultiLanguage();
    }
}
