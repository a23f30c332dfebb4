namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Where the runtime's data (trends, exports) goes: the panel's USB memory.
    /// </summary>
    public static class Trend
    {
        public static class Directory
        {
            public const string Path = ApplicationConstantsCF.HardDiskPath;
        }
    }
}
