/*
 * Turns message items into import/export records and applies imported records back onto a list of
 * existing items. UpdateAndCreateMessageItems reads each record's merge action through
 * IImportMergeInfo and then builds a new item (Add), copies fields onto the existing item of the
 * same name (Merge), or removes that item and builds a replacement (OverwriteLibrary); other
 * actions change nothing. New items go to a separate output list, while existing items are updated
 * or removed in place.
 */
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.MessageLibrary;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
	public class MessageItemImportExportHelper
	{
		private static MergeAction GetImportMergeAction(MessageItemImportExportInfo importExportInfo)
		{
			// The merge action is protected on the record, so only the explicit IImportMergeInfo
			// member can read it.
			return ((IImportMergeInfo)importExportInfo).MergeAction;
		}

		private static IMessageItem ConvertToMessageItem(MessageItemImportExportInfo importExportInfo)
		{
			var messageItem = new MessageItem();
			messageItem.Name = importExportInfo.Name;
			messageItem.GroupName = importExportInfo.GroupName;
			// Name and GroupName are set only here, so a Merge through UpdateMessageItem never
			// renames or regroups an existing item.
			UpdateMessageItem(messageItem, importExportInfo);
			return messageItem;
		}

		private static void UpdateMessageItem(IMessageItem messageItemToUpdate, MessageItemImportExportInfo fromImportExportInfo)
		{
			messageItemToUpdate.Message = fromImportExportInfo.Text;
			messageItemToUpdate.EndValue = fromImportExportInfo.EndValue;
			messageItemToUpdate.StartValue = fromImportExportInfo.StartValue;
			messageItemToUpdate.DisplayName = fromImportExportInfo.DisplayName;
		}

		public static void MergeMessageItems(IList<IMessageItem> existingMessageItems, MessageItemImportExportInfo messageItemImportInfo)
		{
			var existing = existingMessageItems.FirstOrDefault(m => m.Name == messageItemImportInfo.Name);
			// A Merge record with no item of the same name is dropped, not added.
			if (existing == null)
				return;

			UpdateMessageItem(existing, messageItemImportInfo);
		}

		public static void OverwriteMessageItems(IList<IMessageItem> existingMessageItems, IList<IMessageItem> newMessageItems, MessageItemImportExportInfo messageItemImportInfo)
		{
			var existing = existingMessageItems.FirstOrDefault(m => m.Name == messageItemImportInfo.Name);
			// Only the first item with that name is removed, and the replacement goes to
			// newMessageItems, not back into existingMessageItems.
			if (existing != null)
				existingMessageItems.Remove(existing);

			var newMessageItem = ConvertToMessageItem(messageItemImportInfo);
			newMessageItems.Add(newMessageItem);
		}

		public static void UpdateAndCreateMessageItems(IList<IMessageItem> existingMessageItems, IList<MessageItemImportExportInfo> mergedMessageItems,
													   out IList<IMessageItem> newMessageItems)
		{
			// A fresh list is returned even when mergedMessageItems is empty.
			newMessageItems = new List<IMessageItem>();
			foreach (var mergedMessageItem in mergedMessageItems)
			{
				var mergeAction = GetImportMergeAction(mergedMessageItem);
				switch (mergeAction)
				{
					case MergeAction.NotSpecified:
					case MergeAction.Remove:
					case MergeAction.Update:
					case MergeAction.Overwrite:
					case MergeAction.Skip:
					case MergeAction.Rename:
					case MergeAction.UpdateMasterConfiguration:
					case MergeAction.KeepLocal:
					case MergeAction.AskUser:
					case MergeAction.SetReference:
						break;
					case MergeAction.Add:
						newMessageItems.Add(ConvertToMessageItem(mergedMessageItem));
						break;
					case MergeAction.Merge:
						MergeMessageItems(existingMessageItems, mergedMessageItem);
						break;
					case MergeAction.OverwriteLibrary:
						OverwriteMessageItems(existingMessageItems, newMessageItems, mergedMessageItem);
						break;
				}
			}
		}

		public static List<MessageItemImportExportInfo> GetMessageItemInfoListForImport(IEnumerable<IMessageItem> messageItems)
		{
			var importExportInfo = new List<MessageItemImportExportInfo>();
			foreach (var messageItem in messageItems)
			{
				var info = new MessageItemImportExportInfo(messageItem);
				importExportInfo.Add(info);
			}
			return importExportInfo;
		}

		public static List<MessageItemImportExportInfo> GetMessageItemInfoListForExport(IEnumerable<IMessageItem> messageItems)
		{
			var importExportInfo = GetMessageItemInfoListForImport(messageItems);
			foreach (var info in importExportInfo)
			{
				// Export names are rebuilt from group and display name, e.g. "Alarms" and "High"
				// give "Alarms.High"; a null GroupName gives ".High".
				info.Name = info.GroupName + @"." + info.DisplayName;
			}
			return importExportInfo;
		}
	}
}
