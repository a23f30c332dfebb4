namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
    /// <summary>
    /// Rotation angles (degrees) a <see cref="TreeLayoutManager"/> is built with.
    /// </summary>
    internal static class TreeOrientationType
    {
        /// <summary>
        /// Roots at the top, children below: no rotation.
        /// </summary>
        public const float TopToBottom = 0f;
    }
}
