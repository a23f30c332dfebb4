using System;
using System.ComponentModel.Composition;
using JetBrains.Annotations;
using Core.Api.ProjectValidation;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Validation;

namespace Peldevio.ApplicationFramework.Tools.Alarm.Validation
{
	/// <summary>
	/// Checks alarm item data connections through the shared item designer validation.
	/// </summary>
	[Export(typeof(IProjectValidator))]
	internal sealed class AlarmItemsProjectValidator : ItemDesignerProjectValidatorBase<IAlarmServer, IAlarmItem>
	{
		public override string GetDataConnection([NotNull] IAlarmItem item)
		{
			// Fails fast on a null item. GetItemName has no such check.
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			return item.DataConnection;
		}

		public override string GetItemName(IAlarmItem item)
		{
			return item.Name;
		}
	}
}
