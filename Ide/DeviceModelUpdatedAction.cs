/*
 * Action message carrying a nullable device entry as the updated device model.
 */
using ReduiX;

internal class DeviceModelUpdatedAction : ReduxAction
{
    public DeviceEntry? DeviceModel { get; set; }
}
