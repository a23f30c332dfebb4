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
        Local = StoreFirst,
        // Whether the older designer's alarm server stores its alarms (the designer import sets
        // them); explicit values, as the alias above would repeat an automatic one.
        Stored = 2,
        NotStored = 3
    }
}
