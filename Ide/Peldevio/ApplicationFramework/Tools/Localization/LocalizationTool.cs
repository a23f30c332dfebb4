/*
 * Applies the IDE's UI language at startup and reports the current culture name as a localization
 * service. Init reads the localization options and lets a culture switch on the command line
 * override the stored culture. It then sets the UI thread's culture, replaces the docking
 * library's built-in strings and hooks the menu library's localization event, so both show text
 * from the IDE's own resources. A later language change is not applied live: the handler refreshes
 * the OPC client's target info, tells the user a restart is needed and marks all controllers
 * dirty.
 */
namespace Peldevio.ApplicationFramework.Tools.Localization
{
    using System.Threading;
    using System.Windows.Forms;
    using ActiproSoftware.Products.Docking;
    using Core.Api.DI;
    using Core.Api.Service;
    using Core.Api.Tools;
    using Core.Api.Utilities;
    using DevComponents.DotNetBar;
    using log4net;
    using Peldevio.ApplicationFramework.Common.Constants;
    using Peldevio.ApplicationFramework.Common.Tools;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.CommandLine;
    using Peldevio.ApplicationFramework.Tools.Options;
    using ActiproSR = ActiproSoftware.Products.Docking.SR;
    using SRN = ActiproSoftware.Products.Docking.SRName;
    using TR = LocalizationToolResource;
    using TRL = Peldevio.ApplicationFramework.Tools.Localization.Properties.Resources;

    /// <summary>
    /// This class implements the localization tool that maintains the localization services.
    /// </summary>
    [PeldevioTool]
    [DependentUpon(typeof(OptionsTool), typeof(CommandLineTool))]
    public partial class LocalizationTool : ToolBaseIde, ILocalizationService
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(LocalizationTool));
        private System.Resources.ResourceManager resourceManager;
        private readonly ILazy<IIDEOptionsService> ideOptionsService;
        /// <summary>
        /// Keys that the menu library passes to OnLocalizeString for the colour picker's two
        /// section labels; any other key keeps the library's default text.
        /// </summary>
        private const string ThemeColorsLabel = "colorpicker_themecolorslabel";
        private const string StandardColorsLabel = "colorpicker_standardcolorslabel";

        private readonly ILazy<ICommandLineService> commandLineService;
        private readonly ILazy<IOpcClientServiceIde> opcClientServiceIde;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizationTool"/> class.
        /// </summary>
        public LocalizationTool()
            : this(ServiceContainerCF.GetServiceLazy<IIDEOptionsService>(),
                   ServiceContainerCF.GetServiceLazy<ICommandLineService>(),
                   ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>())
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizationTool"/> class.
        /// </summary>
        /// <param name="ideOptionsService">Reference to the option tool</param>
        /// <param name="commandLineService">Reference to the commandline tool</param>
        /// <param name="opcClientServiceIde">Reference to the OPC client service</param>
        public LocalizationTool(ILazy<IIDEOptionsService> ideOptionsService,
            ILazy<ICommandLineService> commandLineService,
            ILazy<IOpcClientServiceIde> opcClientServiceIde)
        {
            // Uses the same base name as the generated resource class, resolved against the
            // executing assembly's resources.
            this.resourceManager = new System.Resources.ResourceManager(TRL.ResourceManager.BaseName, System.Reflection.Assembly.GetExecutingAssembly());
            this.ideOptionsService = ideOptionsService;
            this.commandLineService = commandLineService;
            this.opcClientServiceIde = opcClientServiceIde;
        }

        /// <inheritdoc/>
        protected override void RegisterServices()
        {
            base.RegisterServices();
            // Registers this tool as ILocalizationService so other code can ask it for
            // CultureName.
            this.RegisterService(typeof(ILocalizationService));
        }

        /// <inheritdoc/>
        protected override void Init()
        {
            base.Init();

            this.SetUpLanguage();
            this.Name = OptionsConstant.Localization;
        }

        private void SetUpLanguage()
        {
            var localizationOptions = this.ideOptionsService.Value.GetOption<LocalizationOptions>(true);
            // The command-line culture is written into the options before they are used, so a
            // valid switch takes precedence over the saved setting.
            this.SetCultureNameByCommandLine(localizationOptions);

            // With no options, the thread culture, library strings and change subscription are all
            // left untouched.
            if (localizationOptions == null)
            {
                return;
            }

            // The thread's UI culture is set first so the TextsIde lookups in SetCustomStrings and
            // OnLocalizeString resolve in the chosen language. TextsIde.Culture is pinned
            // afterwards so later lookups use it regardless of thread.
            Thread.CurrentThread.CurrentUICulture = localizationOptions.CultureInfo;
            // Subscribed only after a successful options lookup; a later change runs
            // OnLanguageChanged instead of repeating this setup.
            localizationOptions.LanguageChanged += this.OnLanguageChanged;
            this.SetCustomStrings();
            this.SetCustomMenus();
            TextsIde.Culture = localizationOptions.CultureInfo;
        }

        private void SetCustomStrings()
        {
            // Each call replaces one docking library string, keyed by its SRName value's name. The
            // text is read now, so it reflects the culture current at this point and is not
            // updated on a later language change.
            ActiproSR.SetCustomString(SRN.DockingWindowNewHorizontalTabGroup.ToString(), TextsIde.DockingWindowNewHorizontalTabGroup);
            ActiproSR.SetCustomString(SRN.DockingWindowNewVerticalTabGroup.ToString(), TextsIde.DockingWindowNewVerticalTabGroup);
            ActiproSR.SetCustomString(SRN.DockingWindowAutoHide.ToString(), TextsIde.DockingWindowAutoHide);
            ActiproSR.SetCustomString(SRN.DockingWindowClose.ToString(), TextsIde.DockingWindowClose);
            ActiproSR.SetCustomString(SRN.DockingWindowCloseAll.ToString(), TextsIde.DockingWindowAutoHide);
            ActiproSR.SetCustomString(SRN.DockingWindowFloat.ToString(), TextsIde.DockingWindowFloat);
            ActiproSR.SetCustomString(SRN.DockingWindowDock.ToString(), TextsIde.DockingWindowDock);
            ActiproSR.SetCustomString(SRN.DockingWindowDockAsDocument.ToString(), TextsIde.DockingWindowDockAsDocument);
            ActiproSR.SetCustomString(SRN.DockingWindowMoveNextTabGroup.ToString(), TextsIde.DockingWindowMoveNextTabGroup);
            ActiproSR.SetCustomString(SRN.DockingWindowMovePreviousTabGroup.ToString(), TextsIde.DockingWindowClose);
            ActiproSR.SetCustomString(SRN.DockingWindowOptions.ToString(), TextsIde.DockingWindowOptions);
            ActiproSR.SetCustomString(SRN.DockingWindowMoveIntoNextTabGroup.ToString(), TextsIde.DockingWindowClose);
            ActiproSR.SetCustomString(SRN.DockingWindowMoveIntoPreviousTabGroup.ToString(), TextsIde.DockingWindowClose);
            ActiproSR.SetCustomString(SRN.DockingWindowStackShowList.ToString(), TextsIde.DockingWindowActiveFiles);
        }

        private void SetCustomMenus()
        {
            // The event is static on LocalizationKeys, so this handler serves every menu control
            // of that library rather than a single instance.
            LocalizationKeys.LocalizeString += new DotNetBarManager.LocalizeStringEventHandler(this.OnLocalizeString);
        }

        private void OnLocalizeString(object sender, LocalizeEventArgs e)
        {
            // Setting Handled marks the key as translated. Any other key returns with the event
            // args unchanged, so the library falls back to its own text.
            switch (e.Key)
            {
                case ThemeColorsLabel:
                    e.LocalizedValue = TextsIde.ThemeColors;
                    e.Handled = true;
                    break;
                case StandardColorsLabel:
                    e.LocalizedValue = TextsIde.StandardColors;
                    e.Handled = true;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// This function find culture code from argument and sets option
        /// If culture code is not valid then language is selected choosed according user setting
        /// </summary>
        /// <param name="localizationOptions">Localisation options</param>
        private void SetCultureNameByCommandLine(LocalizationOptions localizationOptions)
        {
            // For example, a culture switch with the parameter de-DE sets CultureName to de-DE. A
            // missing or empty parameter returns early and keeps the stored culture.
            string cultureName = this.commandLineService.Value.GetSwitchArgumentParameter(LocalizationConstants.Culture);
            if (string.IsNullOrEmpty(cultureName))
            {
                return;
            }

            // An invalid name makes the CultureName setter throw ArgumentException. The user is
            // warned, the message is logged and startup continues.
            try
            {
                localizationOptions.CultureName = cultureName;
            }
            catch (System.ArgumentException ex)
            {
                MessageBox.Show(ex.Message, TR.LanguageSetFailed, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                LocalizationTool.Logger.Error(ex.Message);
            }
        }

        private void OnLanguageChanged(object sender, System.EventArgs e)
        {
            // Refreshes the OPC client's target info string before the restart notice is shown.
            this.opcClientServiceIde.Value.RefreshTargetInfoString();

            // The brand service supplies the product name that is formatted into the restart
            // message.
            var brandService = ServiceContainerCF.GetService<IBrandService>();
            ((IMessageBoxServiceCF)ServiceContainerCF.GetService<IMessageBoxServiceIde>())
               .Show(string.Format(TextsIde.ApplicationMustBeRestarded, brandService.ProductName), TextsIde.LanguageChange, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information, PeldevioDialogResult.OK);

            // Runs only after the notice's Show call returns.
            this.opcClientServiceIde.Value.SetAllContollersDirty();
        }

        /// <summary>
        /// Reads the options afresh on each access, so it reports the name currently stored,
        /// including one set from the command line.
        /// </summary>
        string ILocalizationService.CultureName => this.ideOptionsService.Value.GetOption<LocalizationOptions>(true).CultureName;
    }
}
