namespace Peldevio.ApplicationFramework.Common.Storage
{
    /// <summary>
    /// The kind of removable device a request is for.
    /// </summary>
    public enum ScriptRequest
    {
        SdCard,
        UsbMemory
    }
}
