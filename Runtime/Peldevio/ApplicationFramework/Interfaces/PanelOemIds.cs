/*
 * OEM ids; id n covers handles n*100 to n*100+99, so SyveNex (1) covers 100 to 199.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum PanelOemIds
    {
        None = 0, // handle 0 - 99
        SyveNex = 1, // handle 100 - 199
    }
}
