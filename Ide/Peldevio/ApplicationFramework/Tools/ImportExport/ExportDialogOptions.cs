/*
 * Holds three flags for an export dialog: show results, top most and hide column selection. A new
 * instance starts with show results and top most on and hide column selection off.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
	public class ExportDialogOptions : IExportDialogOptions
	{
		private bool showResult;

		private bool topMost;

		private bool hideColumnSelection;

		public bool ShowResults
		{
			get => this.showResult;
			set => this.showResult = value;
		}

		public bool TopMost
		{
			get => this.topMost;
			set => this.topMost = value;
		}

		public bool HideColumnSelection
		{
			get => this.hideColumnSelection;
			set => this.hideColumnSelection = value;
		}

		public ExportDialogOptions()
		{
			this.showResult = true;
			this.topMost = true;
		}
	}
}
