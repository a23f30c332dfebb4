namespace Peldevio.ApplicationFramework.Tools.Design
{
    internal static class Constants
    {
        /// <summary>
        /// The character a local property's name starts with in an action parameter's tag name.
        /// </summary>
        public const string LocalDataItemIntroducer = "@";
    }
}
