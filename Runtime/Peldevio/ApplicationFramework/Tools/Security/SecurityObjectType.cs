namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// 安全性物件類型
    /// </summary>
    public enum SecurityObjectType
    {
        /// <summary>
        ///       SecurityObjectType.Screen
        /// </summary>
        Screen,

        /// <summary>
        /// SecurityObjectType.Control
        /// </summary>
        Control,

        /// <summary>
        /// SecurityObjectType.FunctionKey
        /// </summary>
        FunctionKey
   }
}
