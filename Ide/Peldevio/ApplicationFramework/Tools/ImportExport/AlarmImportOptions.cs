/*
 * Options for alarm import, whose display text is the alarm import options entry from the IDE text
 * resources.
 */
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
	public class AlarmImportOptions : ImportExportOptionsBase
	{
		public override string ToString()
		{
			return TextsIde.AlarmImportOptions;
		}
	}
}
