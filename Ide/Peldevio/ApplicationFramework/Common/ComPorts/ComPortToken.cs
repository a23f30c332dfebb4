namespace Peldevio.ApplicationFramework.Common.ComPorts
{
    /// <summary>
    /// Tokens of the com port entries in a terminal description.
    /// </summary>
    public static class ComPortToken
    {
        /// <summary>
        /// Separates the values of a list attribute, such as the allowed baud rates of a port mode.
        /// </summary>
        public const char Seperator = ';';
    }
}
