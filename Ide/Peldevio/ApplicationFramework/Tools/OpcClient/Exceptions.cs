namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// The parameter name the binding converter's argument errors carry (its own name).
    /// </summary>
    internal static class Exceptions
    {
        public const string InvalidProperty = nameof(InvalidProperty);
    }
}
