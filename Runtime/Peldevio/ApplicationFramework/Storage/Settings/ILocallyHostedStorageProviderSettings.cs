/*
 * Adds two writable local-storage values to the general provider settings: the root directory path
 * where tables are stored and a flag for checking maximum size.
 */
#region 參考命名空間

using Peldevio.ApplicationFramework.Common;

#endregion

namespace Peldevio.ApplicationFramework.Storage.Settings
{
    /// <summary>
    /// 資料表存放在本機上的儲存設定
    /// </summary>
    public interface ILocallyHostedStorageProviderSettings : IStorageProviderSettings
    {
        /// <summary>
        /// 資料表存放的根目錄路徑
        /// </summary>
        string RootDirectory
        {
            get;
            set;
        }

        /// <summary>
        /// 是否檢查最大容量
        /// </summary>
        bool CheckMaxSize
        {
            // This is only an on/off switch; the size limit itself is not defined here.
            get;
            set;
        }
    }
}
