/*
 * Action message carrying a nullable device entry for the selected device.
 */
using ReduiX;

class DeviceSelectedAction : ReduxAction
{
    public DeviceEntry? Device { get; set; }
}
