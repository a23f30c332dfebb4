/*
 * Appends the device from a selection action, removes the one from an update action, and otherwise
 * hands back the state, or a new empty list when it is null.
 */
using ReduiX;
using System.Collections.Generic;
using System.Linq;
using Action = ReduiX.ReduxAction;

internal class DeviceListReducer2 : Reducer<List<DeviceEntry>>
{
	protected override List<DeviceEntry> Reduce(List<DeviceEntry> state, Action action)
	{
		if (action is DeviceModelSelectedAction selectedAction)
		{
			state.Add(selectedAction.DeviceModel);
			// ToList gives a new list instance holding the mutated contents.
			return state.ToList();
		}

		if (action is DeviceModelUpdatedAction updatedAction)
		{
			// Remove finds the entry through DeviceEntry.Equals, so a match needs the same MAC and
			// IP address.
			state.Remove(updatedAction.DeviceModel);
			return state.ToList();
		}

		return state ?? new List<DeviceEntry>();
	}
}
