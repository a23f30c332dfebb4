/*
 * Action message carrying a nullable device entry as the selected device model.
 */
using ReduiX;

internal class DeviceModelSelectedAction : ReduxAction
{
    public DeviceEntry? DeviceModel { get; set; }
}
