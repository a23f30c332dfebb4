namespace Peldevio.ApplicationFramework.Tools.DeviceManager
{
    /// <summary>
    /// The type names the device browsers add devices by (read with Type.GetType).
    /// </summary>
    internal static class DeviceTypes
    {
        public static readonly string PrinterDevice = typeof(Peldevio.ApplicationFramework.Tools.Printer.PrinterDevice).AssemblyQualifiedName;
    }
}
