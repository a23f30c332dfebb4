namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The I/O control codes of the panel's service manager (FILE_DEVICE_SERVICE, buffered, any access).
    /// </summary>
    public enum IOCTL_SERVICE : uint
    {
        IOCTL_SERVICE_START = 0x01040004,
        IOCTL_SERVICE_STOP = 0x01040008,
        IOCTL_SERVICE_GETSTATUS = 0x01040020
    }
}
