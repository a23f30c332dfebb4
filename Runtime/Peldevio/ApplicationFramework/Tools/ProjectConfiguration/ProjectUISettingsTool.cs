/*
 * Tool named "ProjectUISettings" that, when its services are registered, adds a named
 * "RuntimeSettings" factory to its owner's service container. Each time the factory is called it
 * builds a new dictionary from the current ProjectUISettingsCF values.
 */
using System;
using System.Collections.Generic;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Controls.Settings;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration
{
	public class ProjectUISettingsTool : ToolBase
	{
		public ProjectUISettingsTool()
		{
			base.Name = "ProjectUISettings";
		}

		protected override void RegisterServices()
		{
			// Base registrations run first, then the named factory is added.
			base.RegisterServices();
			// The values are read inside the lambda, so each call reflects the settings at that
			// moment. Each gradient is split into separate start and end colour entries, and
			// consumers look up the string keys.
			ServiceContainerExtensions.RegisterNamedService<Func<Dictionary<string, object>>>(((ITool)this).Owner, "RuntimeSettings", () => new Dictionary<string, object>
			{
				{ "Font", ProjectUISettingsCF.Font },
				{ "ForegroundColor", ProjectUISettingsCF.Foreground },
				{ "ControlForegroundColor", ProjectUISettingsCF.ControlForeground },
				{ "ControlStartBackgroundColor", ProjectUISettingsCF.ControlBackground.StartColor },
				{ "ControlEndBackgroundColor", ProjectUISettingsCF.ControlBackground.EndColor },
				{ "ListItemHeight", ProjectUISettingsCF.ListItemHeight },
				{ "StartBackgroundColor", ProjectUISettingsCF.Background.StartColor },
				{ "EndBackgroundColor", ProjectUISettingsCF.Background.EndColor },
				{ "TitleFont", ProjectUISettingsCF.TitleFont }
			});
		}
	}
}
