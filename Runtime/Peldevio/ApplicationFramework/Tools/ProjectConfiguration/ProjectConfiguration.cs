/*
 * Holds the project's UI settings as a single designer item and raises change notifications when
 * the UISettings instance is replaced. Through IFontObject it keeps the title font in step with
 * the main font: setting InitialFontFamily or InitialFontSize outside design mode records the
 * title font's current family or size in langual and langualSize. A later change to FontFamily or
 * FontSize updates the main font and then sets the title font from those recorded values. When no
 * current language is reported, the recorded family and size are restored. When there is a current
 * language, the new family is used and the recorded size is scaled by that language's FontOffset.
 * The Initial* setters must run before the font setters, or the title font receives a null family
 * or a size of 0.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using Core.Api.Service;
using Core.Component.Api;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Core.Controls.Api;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration
{
	[DesignerMetadata(typeof(System.ComponentModel.Component), typeof(ProjectConfiguration), AllowMultiple = false, Deletable = false, LoadOnStartup = true, Scriptable = false, AlwaysHidden = true)]
	[PeldevioDesigner("Peldevio.ApplicationFramework.Tools.ProjectConfiguration.ProjectConfigurationRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
	[DesignerPresentation("Functions", "ProjectConfigurationFunctionDisplayName", "pack://application:,,,/ResourcesIde;component/Images/Designers/ProjectConfiguration_32x32.png", null, null, null, null, null, null)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[CustomTypeCodeDomSerializerOptions(true)]
	[DesignerRuntimeInstantiation(true, true, "ProjectConfiguration", null)]
	public class ProjectConfiguration : DesignerItemBase, IProjectConfiguration, IFontObject
	{
		/// <summary>
		/// The constructor creates this helper before anything else, because the UISettings setter
		/// calls it.
		/// </summary>
		private readonly NotifyPropertyChangedHelperCF notifyHelper;

		private readonly FontHelperCF fontHelper;

		private UISettings uiSettings;

		private string initialFontFamily;

		private int initialFontSize;

		private string langual;

		private int langualSize;

		private const string UiElementNodeName = "UISettings";

		[PeldevioCategory("Appearance")]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
		public UISettings UISettings
		{
			get
			{
                return uiSettings;
			}
			set
			{
                // Reference comparison: assigning the same instance raises no notification at all.
                if (uiSettings == value)
                {
                    return;
                }
                // Along with the UISettings change, the callback also raises a change for
                // "ProjectColors".
                notifyHelper.SetAndFirePropertyChanged(nameof(UISettings), ref uiSettings, value, delegate
                {
                    FirePropertyChanged("ProjectColors");
                });
			}
		}

		IProjectUISettings IProjectConfiguration.UISettings
		{
			[DebuggerStepThrough]
			get
			{
                return UISettings;
			}
		}

		protected ILanguageInfo GetCurrentLanguage()
		{
			return fontHelper.GetCurrentLanguage();
		}

		protected bool FontTemplatesEnabled()
		{
			// Font templates count as enabled only when both the general and the system-dialog
			// checks return true.
			return fontHelper.FontTemplatesEnabled() && fontHelper.SystemDialogFontTemplatesEnabled();
		}

		/// <summary>
		/// The public constructor resolves the multi-language service from the global service
		/// container and passes it to the private constructor.
		/// </summary>
		public ProjectConfiguration()
			: this(ServiceContainerCF.GetService<IMultiLanguageServiceCF>())
		{
		}

		private ProjectConfiguration(IMultiLanguageServiceCF multiLanguageService)
		{
            // The order matters: the UISettings assignment on the next line goes through
            // notifyHelper, so the helper must exist first.
            notifyHelper = new NotifyPropertyChangedHelperCF(this);
            UISettings = new UISettings();
            fontHelper = new FontHelperCF(multiLanguageService);
		}

		string IFontObject.FontFamily
		{
			get
			{
				return uiSettings.Font.FamilyName;
			}
			set
			{
                // An unchanged family returns early, so the title font is left as it is.
                if (uiSettings.Font.FamilyName == value)
                {
                    return;
                }
                uiSettings.Font.FamilyName = value;
                // With no current language, the title family goes back to the value recorded by
                // InitialFontFamily, which is null if that setter never ran outside design mode.
                if (GetCurrentLanguage() == null)
                {
                    uiSettings.TitleFont.FamilyName = langual;
                }
                else
                {
                    uiSettings.TitleFont.FamilyName = value;
                }
			}
		}

		int IFontObject.FontSize
		{
			get
			{
				return uiSettings.Font.SizePixels;
			}
			set
			{
                if (uiSettings.Font.SizePixels == value)
                {
                    return;
                }
                uiSettings.Font.SizePixels = value;
                // The new main size is not used for the title font; the title size always comes
                // from the recorded langualSize.
                ILanguageInfo languageInfo = GetCurrentLanguage();
                if (languageInfo == null)
                {
                    uiSettings.TitleFont.SizePixels = langualSize;
                }
                else
                {
                    // The recorded title size is adjusted by the current language's FontOffset
                    // before it is applied.
                    uiSettings.TitleFont.SizePixels = FontHelperCF.GetScaledFontSize(langualSize, languageInfo.FontOffset);
                }
			}
		}

		string IFontObject.InitialFontFamily
		{
			get
			{
				return initialFontFamily;
			}
			set
			{
                // The setter is ignored in design mode and for an unchanged value, so the
                // title-font family is recorded only at runtime and only when the initial family
                // actually changes.
                if (PeldevioDesignerProperties.IsInDesignMode || initialFontFamily == value)
                {
                    return;
                }
                initialFontFamily = value;
                // This records the title font family as it is now, before any later FontFamily
                // change overwrites it.
                langual = uiSettings.TitleFont.FamilyName;
			}
		}

		int IFontObject.InitialFontSize
		{
			get
			{
				return initialFontSize;
			}
			set
			{
                // The same guard applies here: in design mode, or when the value is unchanged, no
                // new title size is recorded.
                if (PeldevioDesignerProperties.IsInDesignMode || initialFontSize == value)
                {
                    return;
                }
                initialFontSize = value;
                // This records the current title font size, which later FontSize changes restore
                // or scale.
                langualSize = uiSettings.TitleFont.SizePixels;
			}
		}
	}
}
