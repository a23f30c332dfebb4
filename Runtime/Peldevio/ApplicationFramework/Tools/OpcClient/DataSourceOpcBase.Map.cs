/*
 * Declares per-cookie accessors that derived drivers implement; the base class builds its value,
 * quality and read checks on them.
 */
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Tools.OpcClient;

public abstract partial class DataSourceOpcBase
{
    #region Abstract methods

    protected abstract BEACTIVETYPE GetActive(int cookie);

    protected abstract object GetValue(int cookie);

    /// <summary>
    /// Both 0xC0 bits set counts as good quality.
    /// </summary>
    protected abstract short GetQuality(int cookie);

    protected abstract BEDATATYPE GetDataType(int cookie);

    protected abstract bool Read(int cookie, bool shouldWaitForPendingWrite);
    #endregion
}
