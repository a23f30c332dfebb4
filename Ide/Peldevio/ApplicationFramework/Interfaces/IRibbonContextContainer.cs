/*
 * Ribbon tab data: settable tab and contextual group names, read-only titles and key tip, and a
 * content update.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRibbonContextContainer
    {
        string TabName { get; set; }
        string ContextualTabGroupName { get; set; }
        string TabTitle { get; }
        string ContextualTabGroupTitle { get; }
        void UpdateContent();
        string KeyTip { get; }
    }
}
