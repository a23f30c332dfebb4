using ReduiX;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The store's AllDevices: every panel found. A panel found again replaces its entry; a new list
/// is returned on each change so subscribers comparing references see it.
/// </summary>
internal class DeviceListReducer : Reducer<List<DeviceEntry>>
{
    protected override List<DeviceEntry> Reduce(List<DeviceEntry> state, ReduxAction action)
    {
        state = state ?? new List<DeviceEntry>();
        if (action is DeviceSelectedAction selected && selected.Device != null)
        {
            return state.Where(device => !device.Equals(selected.Device)).Concat(new[] { selected.Device }).ToList();
        }

        return state;
    }
}
