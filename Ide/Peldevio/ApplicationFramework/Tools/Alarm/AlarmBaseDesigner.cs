/*
 * Hides every property whose name starts with "Modbus" on components that use this designer, after
 * the base class has done its own filtering. Matching keys are gathered in one loop and removed in
 * a second loop.
 */
using Core.Api.CrossReference;
using Core.Api.DI;
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    /// <summary>
    /// Designer for alarm components that hides properties starting with "Modbus"
    /// </summary>
    public class AlarmBaseDesigner : ComponentDesigner
    {
		protected override void PostFilterProperties(IDictionary properties)
		{
			base.PostFilterProperties(properties);

			var propertiesToRemove = new List<string>();

			foreach (string item in properties.Keys)
			{
				if (item.StartsWith("Modbus"))
					propertiesToRemove.Add(item);
			}

			foreach (var key in propertiesToRemove)
			{
				properties.Remove(key);
			}
		}
	}
}
