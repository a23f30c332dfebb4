/*
 * Gives cross-reference edit services shared access to the lazy cross-reference and message-box
 * services, plus helpers to find references by old source name, build a summary message and take
 * the designer part of a name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.CrossReference;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Shell
{
	/// <summary>
	/// Provides shared methods for cross reference edit services.
	/// </summary>
	public class CrossReferenceEditServiceBase
	{
		private readonly ILazy<ICrossReferenceService> crossReferenceService;
		private readonly ILazy<IMessageBoxServiceIde> messageBoxServiceIde;

		protected ILazy<ICrossReferenceService> CrossReferenceService
		{
			get
			{
				return crossReferenceService;
			}
		}

		protected ILazy<IMessageBoxServiceIde> MessageBoxServiceIde
		{
			get
			{
				return messageBoxServiceIde;
			}
		}

		protected CrossReferenceEditServiceBase(ILazy<ICrossReferenceService> crossReferenceService,
			ILazy<IMessageBoxServiceIde> messageBoxServiceIde)
		{
			this.crossReferenceService = crossReferenceService;
			this.messageBoxServiceIde = messageBoxServiceIde;
		}

		/// <summary>
		/// Gets existing cross references.
		/// </summary>
		protected IEnumerable<T> GetExistingReferences<T>(string oldName, string[] categoryNames)
			where T : class, ICrossReferenceItem
		{
			// Filtering is deferred and uses string equality, which is ordinal and case-sensitive,
			// so only exact SourceFullName matches remain.
			return CrossReferenceService.Value.GetReferences<T>(categoryNames).Where(t => t.SourceFullName == oldName);
		}

		/// <summary>
		/// Gets a textual summary of cross references.
		/// </summary>
		protected string GetCrossReferencesSummaryText(IEnumerable<ICrossReferenceItem> crossReferenceItems)
		{
			return string.Format("The following References will be updated:{0}{1}", Environment.NewLine, crossReferenceItems.ToSummary(true));
		}

		/// <summary>
		/// The designer name is the text before the first colon: "Main:Tag1" gives "Main", "Main"
		/// with no colon is returned whole, and ":Tag1" gives an empty string.
		/// </summary>
		protected string GetDesignerName(string fullName)
		{
			var colonIndex = fullName.IndexOf(':');
			if (colonIndex == -1)
			{
				return fullName;
			}

			// Only the first colon counts, so "A:B:C" gives "A".
			if (colonIndex < 1)
			{
				return string.Empty;
			}
			return fullName.Substring(0, colonIndex);
		}
	}
}
