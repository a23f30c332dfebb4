/*
 * Gives the generic item-designer validator base, typed for an alarm server and its alarm items,
 * each item's data connection string and name. The Export attribute publishes it as an
 * IProjectValidator.
 */
using System;
using System.ComponentModel.Composition;
using JetBrains.Annotations;
using Core.Api.ProjectValidation;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Validation;

namespace Peldevio.ApplicationFramework.Tools.Alarm.Validation
{
	[Export(typeof(IProjectValidator))]
	internal sealed class AlarmItemsProjectValidator : ItemDesignerProjectValidatorBase<IAlarmServer, IAlarmItem>
	{
		// The base's two abstract members, joined to this validator's names by their use.
		public override string __na6e6d93557fd8f8dac766a7b(IAlarmItem item) => GetDataConnection(item);

		public override string __nbc4142b606ddbf000b649052(IAlarmItem item) => GetItemName(item);

		public string GetDataConnection([NotNull] IAlarmItem item)
		{
			// A null item is rejected with ArgumentNullException naming the parameter, before the
			// property is read.
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			return item.DataConnection;
		}

		public string GetItemName(IAlarmItem item)
		{
			return item.Name;
		}
	}
}
