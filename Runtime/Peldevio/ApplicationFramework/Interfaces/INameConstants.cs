namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Property names of <see cref="IName"/>.
    /// </summary>
    public static class INameConstants
    {
        public const string Name = "Name";
    }
}
