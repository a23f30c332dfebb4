/*
 * Converts one imported GraphicBlock element into a designer screen. DoConvert subscribes to
 * project item additions, creates a screen under the name mapped from the block number, and then
 * runs the base conversion. SetAdditionalProperties applies the block's template, hidden display
 * signal, screen ID, background and security group. AllChildrenConverted handles alarms and the
 * global template fallback, then scales, thumbnails, saves and unloads the collected project items
 * before unsubscribing. The screenName field holds the created name, which the display-signal
 * entries and the finish loop rely on.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Screen;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private;
using Point = System.Windows.Point;
using Rectangle = Peldevio.ApplicationFramework.Controls.Controls.Rectangle;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverter("GraphicBlock")]
    public class GraphicBlockConverter : ConverterBase
    {
        /// <summary>
        /// When the block's EnableAlarmBanner value equals this constant, AllChildrenConverted
        /// passes false to FinishAddedProjectItems, so the screen content is not scaled.
        /// </summary>
        private const int SpecialBlockValue = 120;
        /// <summary>
        /// Filled by OnProjectItemAdded while the handler is subscribed, and emptied in
        /// FinishAddedProjectItems once the block is finished.
        /// </summary>
        private readonly List<IDesignerProjectItem> addedProjectItems;
        private readonly ILazy<ITerminalTargetChangeService> targetChangeService;
        private readonly ILazy<IInformationDesignerImportSettingsService> importSettingsService;
        private readonly AlarmBlockHelper alarmBlockHelper;
        /// <summary>
        /// Holds the name CreateScreen actually returned, which can differ from the requested name.
        /// </summary>
        private string screenName;

        /// <summary>
        /// Resolves both services lazily from the service container. The second constructor lets
        /// callers supply them directly.
        /// </summary>
        public GraphicBlockConverter()
            : this(ServiceContainerCF.GetServiceLazy<ITerminalTargetChangeService>(),
                ServiceContainerCF.GetServiceLazy<IInformationDesignerImportSettingsService>())
        {
        }

        public GraphicBlockConverter(ILazy<ITerminalTargetChangeService> terminalTargetChangeService,
            ILazy<IInformationDesignerImportSettingsService> importSettings)
        {
            alarmBlockHelper = new AlarmBlockHelper();
            addedProjectItems = new List<IDesignerProjectItem>();
            targetChangeService = terminalTargetChangeService;
            importSettingsService = importSettings;
        }

        public string ScreenName
        {
            get => screenName;
            set => screenName = value;
        }

        public override void Convert(XmlNode xmlNode)
        {
            base.Convert(xmlNode);
            // Set only after base.Convert returns, so the flag is not raised while the screen is
            // still being built.
            ConverterApiService.CurrentScreenConversionFinished = true;
        }

        protected override void DoConvert()
        {
            // Subscribing before CreateScreen lets the handler catch the new screen's own project
            // item. FinishAddedProjectItems later picks that item out by comparing names with
            // ScreenName.
            ServiceContainerCF.GetService<IProjectManager>().ProjectItemAdded += OnProjectItemAdded;
            var blockName = GetValue("name", true);
            var blockNumber = GetValueAsInt("blockNumber");
            var requestedScreenName = this.ConverterManager.ConverterRepository.BlockNumberToValidScreenNameDictionary[blockNumber];
            // CreateScreen may return a different name than requested. When it does, the mismatch
            // is logged as an error below and the returned name is used from then on.
            ScreenName = ConverterApiService.CreateScreen(requestedScreenName);
            this.ConverterManager.ImportLogger.LogInformation(
                string.Format(TextsIde.ConvertingBlockToScreen, blockName, requestedScreenName));
            if (ScreenName != requestedScreenName)
                this.ConverterManager.ImportLogger.LogError(
                    string.Format(TextsIde.ConvertingBlockToScreenWithNewName, requestedScreenName, ScreenName));

            base.DoConvert();
        }

        private void OnProjectItemAdded(object sender, ProjectItemFactoryEventArgs args)
        {
            // Items that are not designer project items are ignored and never saved by the finish
            // step.
            if (args.ProjectItem is IDesignerProjectItem designerProjectItem)
                addedProjectItems.Add(designerProjectItem);
        }

        protected override void SetAdditionalProperties(UIElement control)
        {
            // The template runs first because SetBackground reads ScreenWindow.TemplateScreen to
            // decide whether it must add a background rectangle.
            SetTemplateScreenFromBlock();
            HandleHiddenDisplaySignal();
            SetScreenId();
            SetBackground();
            SetSecurityGroup();
            base.SetAdditionalProperties(control);
        }

        private void HandleHiddenDisplaySignal()
        {
            var propertyValue = GetValue("hiddenDisplaySignalTagName", true);
            // A block without a hidden display signal tag gets neither an action nor a script
            // event.
            if (string.IsNullOrEmpty(propertyValue))
                return;
            var tagName = ConversionHelper.GetTagName(propertyValue);
            var withGlobalDataItemProperties = ConversionHelper.GetTagWithGlobalDataItemProperties(tagName);
            // Digital tags get a MouseDown show-screen action. All other tags get an
            // OnValueChanged script event instead.
            if (ConversionHelper.IsDigital(withGlobalDataItemProperties))
                AddShowScreenAction(tagName, withGlobalDataItemProperties);
            else
                AddShowScreenScriptEvent(tagName, withGlobalDataItemProperties);
        }

        private void AddShowScreenAction(string tagName, IImportGlobalDataItem additionalInfo)
        {
            // Action infos are stored per tag, so a second block using the same tag finds the
            // first block's entry. The error then names that entry's SourceName, and the tag keeps
            // its first screen.
            var global = additionalInfo.ActionInfos.FirstOrDefault(a =>
                a.ActionName == "AddToShowScreenList" && a.EventName == "MouseDown");
            if (global != null)
            {
                this.ConverterManager.ImportLogger.LogError(string.Format(TextsIde.DuplicateDisplaySignalsForDifferentBlocks,
                    global.SourceName, ScreenName));
            }
            else
            {
                // The condition compares the tag value with "0" by identity equality, so the
                // action fires only when the tag reads 0.
                var actionInfo = new GlobalDataItemActionInfo
                {
                    ActionName = "AddToShowScreenList",
                    EventName = "MouseDown",
                    GlobalDataItemName = tagName,
                    SourceName = ScreenName,
                    ConditionInfo = new ActionConditionInfo
                    {
                        ConditionOperator = CodeBinaryOperatorType.IdentityEquality,
                        ConditionValue = "0"
                    }
                };
                additionalInfo.ActionInfos.Add(actionInfo);
            }
        }

        private void AddShowScreenScriptEvent(string tagName, IImportGlobalDataItem additionalInfo)
        {
            // Uniqueness is keyed on this name. For example, tag "Pump1" gives
            // "Pump1_OnValueChanged", so two blocks sharing Pump1 collide.
            var methodName = tagName + "_OnValueChanged";

            var scriptEventInfo2 = additionalInfo.ScriptEventInfos.FirstOrDefault(a=>a.MethodName == methodName);
            if (scriptEventInfo2 != null)
            {
                this.ConverterManager.ImportLogger.LogError(string.Format(TextsIde.DuplicateDisplaySignalsForDifferentBlocks,
                    scriptEventInfo2.SourceName, ScreenName));
            }
            else
            {
                var eventInfo = new GlobalDataItemScriptEventInfo
                {
                    EventName = "OnValueChanged",
                    MethodName = methodName,
                    Body = "GuiApplication.ShowScreen(\"" + ScreenName + "\");",
                    SourceName = ScreenName,
                    ErrorMessage =
                        string.Format(TextsIde.FailedToCreateShowScreenScriptEvent, ScreenName, tagName)
                };

                if (additionalInfo != null)
                {
                    additionalInfo.ScriptEventInfos.Add(eventInfo);

                    // Fetches the tag object again by name and marks the returned object
                    // AlwaysActive.
                    additionalInfo = ConversionHelper.GetTagWithGlobalDataItemProperties(additionalInfo.Name);
                    additionalInfo.AlwaysActive = true;
                }
            }
        }

        private void SetScreenId()
        {
            var propertyValue = GetValue("screenID", true);
            if (string.IsNullOrWhiteSpace(propertyValue))
                return;
            // ushort.Parse throws a FormatException for non-numeric text and an OverflowException
            // for values above 65535.
            ConverterApiService.CurrentScreenRootDesigner.ScreenWindow.ScreenID =
                new ushort?(ushort.Parse(propertyValue));
        }

        private void SetBackground()
        {
            IScreenRootDesigner rootDesigner = ConverterApiService.CurrentScreenRootDesigner;
            if (rootDesigner == null)
                return;
            // Each colour and pattern read passes true only when the source panel is not
            // monochrome.
            var sourcePanelIsColor = !this.InformationDesignerImportService.SourcePanelIsMonochrome;
            Brush brush =
                ConversionHelper.CreateBrush(GetValueAsInt("backgroundColor", sourcePanelIsColor),
                                             GetValueAsInt("backgroundPatternColor", sourcePanelIsColor),
                                             GetValue("backgroundPattern", sourcePanelIsColor));
            rootDesigner.ScreenWindow.Background = brush;
            // The rectangle is added only when a global template name is configured and the block
            // set no template. That is the same case in which AllChildrenConverted attaches the
            // global template.
            if (string.IsNullOrEmpty(this.InformationDesignerImportService.TemplateScreenName) ||
                ConverterApiService.CurrentScreenRootDesigner.ScreenWindow.TemplateScreen != null)
                return;
            var rectangle = new Rectangle();
            ConverterApiService.AddControlToScreen(rectangle);
            rectangle.Fill = brush;
            // The rectangle covers the full source panel size from the origin and carries the same
            // brush as the window background.
            ConverterApiService.LayoutControlOnScreen(rectangle, 0.0, 0.0,
                                                      this.InformationDesignerImportService.SourcePanelScreenSize.Width,
                                                      this.InformationDesignerImportService.SourcePanelScreenSize
                                                          .Height);
        }

        private void SetSecurityGroup()
        {
            var screenWindow = ConverterApiService.CurrentScreenRootDesigner.ScreenWindow;
            if (screenWindow == null)
                return;
            var valueAsInt = GetValueAsInt("SecurityGroup", false);
            // 0 means no level, so the screen keeps its security groups. Any other value n maps to
            // the enum member "Group" plus n, for example 3 to Group3.
            if (valueAsInt == 0)
                return;
            // Enum.Parse throws an ArgumentException when no member has the built name, for
            // example "Group99".
            var securityGroups =
                (SecurityGroups) Enum.Parse(typeof(SecurityGroups), "Group" + valueAsInt);
            screenWindow.SecurityGroups = securityGroups;
        }

        private void SetTemplateScreenFromBlock()
        {
            // Returns unless useTemplateScreen parses as true and templateNumber parses as an
            // integer different from screenNumber. For example, templateNumber 4 on screenNumber 4
            // is skipped, so a block never becomes its own template.
            if (!bool.TryParse(GetValue("useTemplateScreen", true), out var result) || !result ||
                (!int.TryParse(GetValue("templateNumber", true), out var number) ||
                 number == GetValueAsInt("screenNumber")))
                return;
            var validScreenName =
                this.ConverterManager.ConverterRepository.BlockNumberToValidScreenNameDictionary[number];
            // A block number that maps to an empty name leaves the screen without a template.
            if (string.IsNullOrEmpty(validScreenName))
                return;
            ConverterApiService.CurrentScreenRootDesigner.ScreenWindow.TemplateScreen =
                new TemplateScreen(validScreenName);
            // The template is recorded both on the live screen window and on its project item.
            SetTemplateScreenOnProjectItem(ConverterApiService.CurrentScreenRootDesigner.ScreenWindow.Name, validScreenName);
        }

        private static void SetTemplateScreenOnProjectItem(string screenName, string templateScreenName)
        {
            // Looks the item up by screen name and does nothing unless it is a screen designer
            // project item.
            if (Core.Api.Service.ServiceContainerCF.GetService<IProjectItemFinder>().GetProjectItem(screenName) is
                IScreenDesignerProjectItem projectItem)
                projectItem.TemplateScreen = (ITemplateScreen) new TemplateScreen(templateScreenName);
        }

        protected override void AllChildrenConverted()
        {
            var fixColoringForConvertedScreen = true;
            base.AllChildrenConverted();
            // Runs after the base class has handled the children, with the final screen name.
            alarmBlockHelper.HandleAlarmScreen(ScreenName);
            if (GetValueAsInt("EnableAlarmBanner") == SpecialBlockValue)
                fixColoringForConvertedScreen = false;

            // Applies the global template only when SetTemplateScreenFromBlock assigned none, so a
            // block-specific template takes precedence.
            if (!string.IsNullOrEmpty(this.InformationDesignerImportService.TemplateScreenName) &&
                ConverterApiService.CurrentScreenRootDesigner.ScreenWindow.TemplateScreen == null)
            {
                ConverterApiService.CurrentScreenRootDesigner.ScreenWindow.TemplateScreen =
                    new TemplateScreen(this.InformationDesignerImportService.TemplateScreenName);
                SetTemplateScreenOnProjectItem(ConverterApiService.CurrentScreenRootDesigner.ScreenWindow.Name,
                    this.InformationDesignerImportService.TemplateScreenName);
            }

            FinishAddedProjectItems(fixColoringForConvertedScreen);
        }

        private void FinishAddedProjectItems(bool fixColoringForConvertedScreen = true)
        {
            foreach (IDesignerProjectItem projectItem in addedProjectItems)
            {
                if (projectItem is IScreenDesignerProjectItem screenProjectItem)
                {
                    // Only the screen created by this block is scaled, thumbnailed, saved and
                    // unloaded. Other screen items in the list are skipped without saving, while
                    // non-screen items are just saved.
                    if (screenProjectItem.Name != this.ScreenName)
                        continue;

                    if(fixColoringForConvertedScreen)
                        ScaleScreenContent();

                    // Scaling happens before the thumbnail, so the thumbnail shows the resized
                    // content.
                    projectItem.CreateThumbnail(ApplicationFramework.Common.Constants.ConstantValues.ThumbnailSize, true);
                    screenProjectItem.Save();
                    screenProjectItem.Unload();
                }
                else
                {
                    projectItem.Save();
                }
            }

            // Clearing the list and unsubscribing ensures the next block starts with no leftover
            // items and no duplicate handler.
            addedProjectItems.Clear();
            Core.Api.Service.ServiceContainerCF.GetServiceSafe<IProjectManager>().ProjectItemAdded -=
                OnProjectItemAdded;
            // Processes pending Windows Forms messages before conversion continues.
            System.Windows.Forms.Application.DoEvents();
        }

        private void ScaleScreenContent()
        {
            var typeOfInDiForKeyPanelTemplate =
                this.InformationDesignerImportService.IsKeyPanelTemplateConversionInProgress;
            var screenSize = this.InformationDesignerImportService.TargetType.ScreenSize;
            var panelScreenSize = this.InformationDesignerImportService.SourcePanelScreenSize;
            // Outside key panel template conversion, scaling is skipped when the source and target
            // screen sizes match or when the ResizeContentToNewTerminal setting is off. A key
            // panel template conversion always scales.
            if (!typeOfInDiForKeyPanelTemplate)
                if (screenSize == panelScreenSize || !importSettingsService.Value.ResizeContentToNewTerminal)
                    return;
            var scaleFactor =
                ScreenScalingAndPositioningHelper.GetScaleFactor(this.InformationDesignerImportService,
                                                                 this.InformationDesignerImportSettingsService.Value);
            var offset =
                ScreenScalingAndPositioningHelper.GetOffset(this.InformationDesignerImportService,
                                                            this.InformationDesignerImportSettingsService.Value);
            // Layout handlers are initialized before the transform so that their sub-items are in
            // place when the elements are scaled and moved.
            InitializeSubitemLayoutHandlers();
            targetChangeService.Value.TranslateScaleRotateAndRemoveObjectsInScreen(ConverterApiService.CurrentScreenRootDesigner,
                                                                                   scaleFactor.X, scaleFactor.Y, true, offset);
        }

        private void InitializeSubitemLayoutHandlers()
        {
            // Manual enumeration with Dispose in finally behaves like a foreach loop. Groups are
            // skipped, and handlers that are already initialized are left untouched.
            IEnumerator<FrameworkElement> enumerator = ConverterApiService.CurrentScreenRootDesigner.Elements.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    var current = enumerator.Current;
                    if (!(current is Group))
                    {
                        var groupingHandler = current as ISubitemLayoutHandler;
                        if (groupingHandler != null)
                        {
                            if (!groupingHandler.IsInitialized)
                            {
                                groupingHandler.Initialize();
                            }
                        }
                    }
                }
            }
            finally
            {
                enumerator?.Dispose();
            }
        }

        protected override void TraverseChildren()
        {
            var diScreenDesignerView = ConverterApiService.CurrentScreenDesignerView;
            // Children are visited in reverse order instead of the base class's default traversal.
            this.TraverseChildrenBackwards();
        }
    }
}
