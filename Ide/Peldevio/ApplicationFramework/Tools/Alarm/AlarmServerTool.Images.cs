using System.Collections.Generic;
using System.IO;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
	public partial class AlarmServerTool
	{
		/// <summary>
		/// The alarm images' folder under the build's source path. No code shows its name, so it
		/// stands as the member is named.
		/// </summary>
		private const string AlarmImagesFolderName = nameof(AlarmImagesFolderName);

		/// <summary>
		/// The alarm images the project's alarm viewers show go to the build from one folder under
		/// the source path.
		/// </summary>
		private static string GetAlarmImagesPath(IEnumerable<IAlarmViewerCrossReferenceItem> alarmViewers, string sourcePath)
		{
			return Path.Combine(sourcePath, AlarmImagesFolderName);
		}
	}
}
