/*
 * Carries one message item's fields between the item and an import or export, adding name, range
 * and grouping to the text ID data of its base class.
 */
#region Using directives

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Localization;

#endregion

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
	public class MessageItemImportExportInfo : TextIDImportExportInfo, IImportMergeInfo
	{
		#region Constructors and Destructor

		public MessageItemImportExportInfo()
		{
			MergeAction = MergeAction.NotSpecified;
		}

		/// <summary>
		/// Runs the parameterless constructor first, so the merge action is NotSpecified after
		/// copying.
		/// </summary>
		public MessageItemImportExportInfo(IMessageItem messageItem)
			: this()
		{
			// The message text goes only to the base class under localized labels, as this class
			// has no message property.
			SetTextIDText(LocalizedConstants.NameString, messageItem.Name, LocalizedConstants.MessageItemMessageString, messageItem.Message);
			Name = messageItem.Name;
			StartValue = messageItem.StartValue;
			EndValue = messageItem.EndValue;
			DisplayName = messageItem.DisplayName;
			GroupName = messageItem.GroupName;
		}

		#endregion

		#region Properties

		public string Name { get; set; }

		public int StartValue { get; set; }

		public int EndValue { get; set; }

		public string DisplayName { get; set; }
		public string GroupName { get; set; }
		#endregion
		#region Properties
		protected virtual MergeAction MergeAction { get; set; }
		#endregion
		#region Implementation of IImportMergeInfo
		MergeAction IImportMergeInfo.MergeAction
		{
			get { return MergeAction; }
			set { MergeAction = value; }
		}
		#endregion
	}
}
