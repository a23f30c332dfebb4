namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// current information level for the store manager
    /// </summary>
    public enum CeVolumeInfoLevel
    {
        /// <summary>
        /// Sole member, value zero, the only information level defined here.
        /// </summary>
        CeVolumeInfoLevelStandard
    }
}
