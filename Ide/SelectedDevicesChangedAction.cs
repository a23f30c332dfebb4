/*
 * Action message carrying a nullable list of nullable device entries as the selection.
 */
using System.Collections.Generic;
using ReduiX;

internal class SelectedDevicesChangedAction : ReduxAction
{
    public IList<DeviceEntry?>? SelectedDevices { get; set; }
}
