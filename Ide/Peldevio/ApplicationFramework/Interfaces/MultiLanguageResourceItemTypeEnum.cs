/*
 * Kinds of multi-language resource item: designer text or system text.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum MultiLanguageResourceItemTypeEnum
    {
        Designer,
        SystemText
    }
}
