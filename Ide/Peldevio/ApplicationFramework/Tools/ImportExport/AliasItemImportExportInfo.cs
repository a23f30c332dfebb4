/*
 * A string-to-string dictionary that also carries a merge action, so one object holds both the
 * alias pairs and how they should be merged.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
	public class AliasItemImportExportInfo : Dictionary<string, string>, IImportMergeInfo
	{
		private MergeAction mergeAction;

		public MergeAction MergeAction
		{
			get => this.mergeAction;
			set => this.mergeAction = value;
		}
	}
}
