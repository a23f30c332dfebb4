namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// The commands a transfer deployment can run; parsed by name from the command table.
    /// </summary>
    public enum TransferCommandTypeEnum
    {
        Copy,
        Execute,
        Standby
    }
}
