using System.ComponentModel;
using System.Windows;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Attributes.CloneStrategy;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Interfaces;
using Orientation = System.Windows.Controls.Orientation;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	/// <summary>
	/// HMI Control that shows a filling bar similar linear value status bar
	/// </summary>
	[ControlMetadata(typeof(LinearMeter), DefaultWidth = 300, DefaultHeight = 82, DisplayName = "LinearMeterObject", GroupName = "ObjectsGalleryGroupNameHmiControls", FontIconUniCodeCharacter = "\uF790", Priority = 30, IsKeyPanelType = true)]
	[PropertyPage("Peldevio.ApplicationFramework.Controls.RibbonContent.PropertyPages.GradientFillPropertyPage, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = nameof(Localization.IndicatorColorPropertyPageTitle), DefaultProperty = "IndicatorColor")]
	[RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.ValueScaleViewModel, ControlsIde", SortOrder = 1)]
	[RibbonDefaultContext("General")]
	[HelpID("objects.html#linear-meter-object")]
	[MappedCFType(typeof(LinearMeterCF))]
	[MappedCFProperty("Visibility", nameof(Visibility.Visible))]
	[MappedCFProperty("IsEnabled", "Enabled")]
	[CloneWithBindings]
	public class LinearMeter : LinearMeterBase
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="LinearMeter"/> class.
		/// </summary>
		static LinearMeter()
		{
			// Overriding the default style key makes WPF look up the theme style keyed by
			// typeof(LinearMeter) rather than the one for a base class. It runs once per type,
			// before any instance is built.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(LinearMeter),
				new FrameworkPropertyMetadata(typeof(LinearMeter)));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LinearMeter"/> class.
		/// </summary>
		public LinearMeter()
		{
			// This runs per instance, after the static style-key override has taken effect.
			SetDefaultStyle();
		}
	}
}
