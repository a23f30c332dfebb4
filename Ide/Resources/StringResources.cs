/// <summary>
/// The engine's assertion messages that its tools name through StringResources (the platform factory tool's
/// argument checks); the same text as the framework's LoggingConstants.ArgumentNull.
/// </summary>
internal static partial class StringResources
{
    internal const string ArgumentNull = "The value cannot be null";
}
