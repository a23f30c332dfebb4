/*
 * Implemented by objects that can apply a language through ApplyLanguage.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISupportMultiLanguage
    {
        void ApplyLanguage();
    }
}
