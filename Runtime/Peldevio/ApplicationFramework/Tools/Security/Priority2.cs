namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// The kind of object to which access was denied, which picks the message shown.
    /// </summary>
    internal enum Priority2
    {
        Default,
        Screen,
        FunctionKey
    }
}
