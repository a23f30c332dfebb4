namespace Peldevio.ApplicationFramework.Storage.Settings
{
    /// <summary>
    /// 定義 Storage 所用到的屬性，可供應用端讀取及設定。
    /// </summary>
    public interface IStorageProviderSetting
    {
        /// <summary>
        /// 識別 Key
        /// </summary>
        string Key
        {
            // Read-only, so a setting's identity stays fixed. Only Value can be changed by the
            // host.
            get;
        }
        /// <summary>
        /// Storage 所用到的值
        /// </summary>
        object Value
        {
            // Typed as object, so any value can be stored here. Each provider must cast and check
            // the value it reads back.
            get;
            set;
        }
        /// <summary>
        /// 顯示用名稱
        /// </summary>
        string DisplayName
        {
            // DisplayName and ToolTip are read-only text for showing the setting to users,
            // separate from the Key that identifies it.
            get;
        }
        /// <summary>
        /// 工具提示(說明)
        /// </summary>
        string ToolTip
        {
            get;
        }
    }
}
