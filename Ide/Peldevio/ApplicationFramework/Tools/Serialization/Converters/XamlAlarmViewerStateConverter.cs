/*
 * Renames the AlarmWindowState attribute to AlarmViewerState on every alarm viewer element nested
 * under any screen window element in a XAML document, keeping its value. Returns false when there
 * is no screen window or when no alarm viewer had the old attribute, and true once any attribute
 * was renamed.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	/// <summary>
	/// This converter rename the AlarmWindowState property in alarm viewer into AlarmViewerState
	/// </summary>
    [XmlConverterVersion("2.10.571")]
	public class XamlAlarmViewerStateConverter : XamlConverter
	{
		public const string AlarmViewerNamespace = "Peldevio.ApplicationFramework.Controls";
		public const string AlarmViewerAssembly = "Controls";
		public const string AlarmViewerTypeName = "AlarmViewerFX";

		protected override bool ConvertXaml(XDocument document)
		{
			var controls = document.Descendants(GetFullXamlTypeName(SecurityGroupsInScreenWindowConverter.ScreenWindowNameSpace, SecurityGroupsInScreenWindowConverter.ScreenWindowAssembly, SecurityGroupsInScreenWindowConverter.ScreenWindowTypeName)).ToList();

			if (controls.Count == 0) return false;

			bool status = false;
			foreach (var control in controls)
			{
				var alarmViewers = control.Descendants(
					GetFullXamlTypeName(AlarmViewerNamespace, AlarmViewerAssembly, AlarmViewerTypeName));

				foreach (var alarmViewer in alarmViewers)
				{
					var alarmWindowState = alarmViewer.Attribute("AlarmWindowState");

					if (alarmWindowState == null) continue;
					status = true;
					// The new attribute is written before the old one is removed, and
					// SetAttributeValue overwrites any AlarmViewerState already present.
					alarmViewer.SetAttributeValue("AlarmViewerState", alarmWindowState.Value);
					alarmWindowState.Remove();
				}
			}
			return status;
		}
	}
}
