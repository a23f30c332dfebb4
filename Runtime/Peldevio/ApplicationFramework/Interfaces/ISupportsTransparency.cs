namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// To be implemented by all components that support transparency
    /// </summary>
    public interface ISupportsTransparency
    {
        /// <summary>
        /// RequiresTransparency reflects need; ForceTransparency makes transparency apply anyway.
        /// </summary>
        bool RequiresTransparency
        {
            get;
            set;
        }


        bool ForceTransparency
        {
            get;
            set;
        }


    }
}
