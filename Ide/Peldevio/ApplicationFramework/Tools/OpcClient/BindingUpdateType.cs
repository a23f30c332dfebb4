/*
 * Two kinds of update to a binding on a global data item.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public enum BindingUpdateType
    {
        GlobalDataItemIntroduced = 0,
        GlobalDataItemFullNameChanged = 1,
    }
}
