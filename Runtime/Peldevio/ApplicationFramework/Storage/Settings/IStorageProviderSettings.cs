/*
 * Groups storage setting entries under one display name. Both properties are read-only here, but
 * each entry's value can still be changed through the entry itself.
 */
#region 參考命名空間
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common;
#endregion

namespace Peldevio.ApplicationFramework.Storage.Settings
{
    /// <summary>
    /// 資料存放的設定
    /// </summary>
    public interface IStorageProviderSettings
    {   
        string DisplayName
        {
            get;
        }
        /// <summary>
        /// 返回設定的集合
        /// </summary>
        IEnumerable<IStorageProviderSetting> Settings
        {
            get;
        }
    }
}
