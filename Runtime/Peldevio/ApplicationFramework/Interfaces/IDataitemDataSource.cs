/*
 * Declares a data source where items are added by name and address, then read, written, toggled
 * and configured through an int cookie that identifies each item. Address checks and default data
 * type lookups work without a cookie.
 */
using Peldevio.ApplicationFramework.Interop.DataSource;
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDataItemDataSource
    {
        string Configuration { get; set; }

        /// <summary>
        /// pItemID is passed by ref, so the implementation may return a changed address. Gain and
        /// offset are typed object rather than double.
        /// </summary>
        int AddDataItem(string name, ref string pItemID, short indexNumber, int updateRate, short size,
                        BEDATATYPE dataType, object gain, object offset);

        bool ValidateIO(string bstrIO, out string pbstrValidIO);

        bool GetDefaultDataType(string bstrAddress, out BEDATATYPE defaultDataType);

        /// <summary>
        /// Check if the object represented by 'Cookie' is valid.
        /// </summary>
        /// <param name="cookie">An Id (key) for a Data Item created by the driver.</param>
        /// <returns>True if cookie is valid; otherwise, false.</returns>
        bool IsValidDevice(int cookie);

        void Read(int cookie);

        void Write(int cookie, object newVal);

        /// <summary>
        /// Same as the overload above, but the caller chooses the WriteQueuePriority.
        /// </summary>
        void Write(int cookie, object newVal, WriteQueuePriority priority);

        void Toggle(int cookie);

        void IncrementAnalogValue(int cookie, object deltaValue);

        void Remove(int cookie);

        BEDATATYPE GetDataType(int cookie);

        void SetDataType(int cookie, BEDATATYPE newVal);

        BEACTIVETYPE GetActive(int cookie);

        void SetActive(int cookie, BEACTIVETYPE newVal);

        bool GetOffline(int cookie);

        void SetOffline(int cookie, bool newVal);

        object GetValue(int cookie);

        void SetValue(int cookie, object newVal);

        void BatchRead(int cookie);

        void BatchWrite(int cookie, object val);

        int GetUpdateRate(int cookie);

        void SetUpdateRate(int cookie, int newVal);

        /// <summary>
        /// Quality travels as a raw short in both directions, not as an enum.
        /// </summary>
        short GetQuality(int cookie);

        void SetQuality(int cookie, short quality);
    }
}
