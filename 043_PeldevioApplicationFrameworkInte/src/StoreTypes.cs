namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum StoreTypes
    {
        /// <summary>
        /// StoreFirst is 0 and StoreLast is 1.
        /// </summary>
        StoreFirst,
        StoreLast,
        /// <summary>
        /// The name the alarm events use for <see cref="StoreFirst"/>.
        /// </summary>
        Local = StoreFirst
    }
}
