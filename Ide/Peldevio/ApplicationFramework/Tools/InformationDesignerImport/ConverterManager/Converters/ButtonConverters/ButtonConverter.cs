/*
 * Turns an imported element, registered under the name in its ElementConverter attribute, into a
 * Button control: CreateControl builds the button and SetAdditionalProperties then applies style,
 * text, base properties, macro actions, font and image in a fixed order. The text of every state
 * is joined into one string that becomes the button text. It is also registered as a
 * multi-language resource item with a translation per known language. Every helper works on the
 * inherited ConvertedControl and casts it to Button, so it relies on CreateControl having produced
 * that button. MacroActionConverter drives actions by calling back through the explicit
 * IMacroActionHandler members at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Macros;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters;
using Core.Api.Service;
using Core.Api.Utilities;
using Texts = Peldevio.ApplicationFramework.Resources.Texts.TextsIde;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.ButtonConverters
#pragma warning restore IDE0130 // Namespace does not match folder structure
{
    [ElementConverter("GrTouchKey")]
    public class ButtonConverter : GraphicsControlConverter, IMacroActionHandler
    {
        /// <summary>
        /// Lazy so the finder is only resolved when AddNumericInputScript first needs it.
        /// </summary>
        private readonly ILazy<IProjectItemFinder> projectItemFinder;

        private readonly ButtonConversionHelper buttonConversionHelper;

        /// <summary>
        /// Default constructor used by the converter framework; it takes the finder lazily from the
        /// service container.
        /// </summary>
        public ButtonConverter()
            : this(ServiceContainerCF.GetServiceLazy<IProjectItemFinder>())
        {
            // noop
        }

        /// <summary>
        /// Lets a caller supply its own finder; the conversion helper is always created here.
        /// </summary>
        public ButtonConverter(ILazy<IProjectItemFinder> projectItemFinder)
        {
            this.projectItemFinder = projectItemFinder;
            buttonConversionHelper = new ButtonConversionHelper();
        }

        private IProjectItemFinder ProjectItemFinder => projectItemFinder.Value;

        protected override UIElement CreateControl()
        {
            return new Button();
        }

        /// <summary>
        /// Text is set before the base properties, and macro actions are converted before font and
        /// image are applied.
        /// </summary>
        protected override void SetAdditionalProperties(UIElement control)
        {
            SetButtonStyle((Button)control);
            SetText(control, Constants.TextStateXmlTag);
            base.SetAdditionalProperties(control);
            // The converter receives this instance as handler and calls back into the
            // IMacroActionHandler members below.
            new MacroActionConverter(this).Convert();

            SetFont(control);
            SetImage(control);
        }

        /// <summary>
        /// Only the auto-detect style collapses Transparent; any other style value leaves the
        /// button as it is.
        /// </summary>
        protected void SetButtonStyle(Button button)
        {
            if (GetValue(Constants.ElementPropertyButtonStyle, true) != "bsAutoDetect")
            {
                return;
            }

            button.Transparent = Visibility.Collapsed;
        }

        /// <summary>
        /// Alignment and margins are set first, even when the control is not an ITextItem and no
        /// text is written.
        /// </summary>
        protected override void SetText(UIElement control, string identifier)
        {
            SetTextAlignment(control);
            if (control is not ITextItem textItem)
            {
                return;
            }

            List<string> texts = [];

            // The bound is inclusive, so MaxTextStateCount + 1 states are read; for a count of 3
            // that is identifier_0 to identifier_3.
            for (int index = 0; index <= Constants.MaxTextStateCount; index++)
            {
                texts.Add(GetDefaultStringFromMultiLanguage($"{identifier}_{index}"));
            }

            string completeText = StringConcatenator.Concatenate(texts);
            // The joined text is only marked multi-line when the separator appears in it;
            // otherwise MultiLine keeps its current value.
            if (completeText.Contains(StringConcatenator.NewLine))
            {
                textItem.MultiLine = true;
            }

            textItem.Text = completeText;

            // The same joined text becomes the default value of the resource item.
            SetTextFromGraphComment(completeText);
        }

        protected override void SetTextAlignment(UIElement control)
        {
            // Margins are computed from the alignment just written, so this call must come first.
            SetPosition(GetValueAsElementPosition(Constants.ElementPropertyTextAlignment), Button.TextHorizontalAlignmentProperty, Button.TextVerticalAlignmentProperty);
            SetTextMargins();
        }

        private void SetImage(UIElement control)
        {
            Button graphicsButton = (Button)control;
            graphicsButton.UpdateLayout();

            graphicsButton.SymbolName = GetSymbolFromIdentifier(Constants.GlobalStringConstantUpButton);

            InformationDesignerElementPosition imagePosition = GetValueAsElementPosition(Constants.ElementPropertyImageAlignment);
            SetPosition(imagePosition, Button.ImageHorizontalAlignmentProperty, Button.ImageVerticalAlignmentProperty);

            bool imageLeft = GetValueAsBool(Constants.ElementPropertyImageLeft);

            // Receives the same position as SetPosition, together with the image-left flag.
            buttonConversionHelper.ConvertImagePosition(graphicsButton, imageLeft, imagePosition);
        }

        private void SetTextFromGraphComment(string text)
        {
            string designerName = ElementHelper.GetDesignerName(ConvertedControl);
            string varName = ElementHelper.GetVariableName(ConvertedControl);

            // The resource item is keyed by designer name and variable name and starts with the
            // default text.
            IDesignerResourceItem resourceItem = MultiLanguageServiceCF.AddResourceItem(designerName, varName, Constants.MultiLanguageTextStateXmlTag, text);

            foreach (string language in ConverterManager.ConverterRepository.MultiLanguageTextLibrary.Keys)
            {
                List<string> translations = [];

                for (int index = 0; index <= Constants.MaxTextStateCount; index++)
                {
                    string key = $"{Constants.MultiLanguageTextStateXmlTag}_{index}";

                    // The element value for each state key is a text ID looked up in that
                    // language's dictionary. A missing ID adds an empty entry, so every language
                    // keeps the same number of states.
                    if (!ConverterManager.ConverterRepository.MultiLanguageTextLibrary[language].TryGetValue(GetValue(key, true), out string? multiLanguageText))
                    {
                        multiLanguageText = string.Empty;
                    }

                    translations.Add(multiLanguageText);
                }

                string multiLanguageTranslation = StringConcatenator.Concatenate(translations);
                resourceItem.SetValue(language, multiLanguageTranslation);

                // Set once per language; if the library holds no languages the item keeps its
                // state from creation.
                resourceItem.IsActive = true;
            }
        }

        private void SetPosition(InformationDesignerElementPosition position, DependencyProperty horizontalProperty, DependencyProperty verticalProperty)
        {
            // Undefined leaves both alignment properties untouched.
            if (position == InformationDesignerElementPosition.Undefined)
            {
                return;
            }

            ConvertedControl.SetValue(horizontalProperty, ButtonConversionHelper.GetHorizontalAlignment(position));
            ConvertedControl.SetValue(verticalProperty, ButtonConversionHelper.GetVerticalAlignment(position));

            // Text and image positions both pass through here, so a centred text also unlocks the
            // aspect ratio and stretches the image.
            if (position == InformationDesignerElementPosition.MidCenter)
            {
                ((Button)ConvertedControl).LockAspectRatio = false;
                ((Button)ConvertedControl).ImageStretch = true;
            }
        }

        private void SetTextMargins()
        {
            Button button = (Button)ConvertedControl;

            (double left, double right) = GetTextHorizontalMargins(button);
            (double top, double bottom) = GetTextVerticalMargins(button);
            button.TextMargin = new Thickness(left, top, right, bottom);
        }

        /// <summary>
        /// With margins Left 4 and Right 6, Left alignment gives (0, 10) and Right alignment gives
        /// (10, 0). Any other alignment keeps (4, 6).
        /// </summary>
        private (double left, double right) GetTextHorizontalMargins(Button button)
        {
            HorizontalAlignment textHorizontalAlignment = (HorizontalAlignment)ConvertedControl.GetValue(Button.TextHorizontalAlignmentProperty);

            Thickness textMargin = button.TextMargin;
            double leftMargin = textMargin.Left;
            double rightMargin = textMargin.Right;

            if (textHorizontalAlignment == HorizontalAlignment.Left)
            {
                leftMargin = 0;
                rightMargin = button.TextMargin.Left + button.TextMargin.Right;
            }
            else if (textHorizontalAlignment == HorizontalAlignment.Right)
            {
                leftMargin = button.TextMargin.Left + button.TextMargin.Right;
                rightMargin = 0;
            }

            return (leftMargin, rightMargin);
        }

        /// <summary>
        /// With Top 4 and Bottom 6: Top alignment gives (0, 10), Center gives (7, -6) and Bottom
        /// gives (7.6, 4.8). Stretch falls through to the unchanged (4, 6).
        /// </summary>
        private (double top, double bottom) GetTextVerticalMargins(Button button)
        {
            VerticalAlignment textVerticalAlignment = (VerticalAlignment)ConvertedControl.GetValue(Button.TextVerticalAlignmentProperty);
            double topMargin = button.TextMargin.Top;
            double bottomMargin = button.TextMargin.Bottom;

            switch (textVerticalAlignment)
            {
                case VerticalAlignment.Top:
                    topMargin = 0;

                    bottomMargin = button.TextMargin.Top + button.TextMargin.Bottom;
                    return (topMargin, bottomMargin);
                case VerticalAlignment.Center:
                    Thickness textMargin = button.TextMargin;
                    topMargin = textMargin.Top + (0.5 * button.TextMargin.Bottom);
                    bottomMargin = -button.TextMargin.Bottom;

                    return (topMargin, bottomMargin);
                case VerticalAlignment.Bottom:
                    topMargin = button.TextMargin.Top + (0.6 * button.TextMargin.Bottom);
                    bottomMargin = 0.8 * button.TextMargin.Bottom;

                    return (topMargin, bottomMargin);
            }

            return (topMargin, bottomMargin);
        }

        /// <summary>
        /// Exposed to the macro converter as SetupInputAnalog. It names the value control "Value"
        /// plus the button name and wires the button to the generated edit script.
        /// </summary>
        private void SetupInputAnalog()
        {
            string controlName = ((Button)ConvertedControl).Name;
            string valueVarName = "Value" + controlName;
            string screenName = ConverterApiService.CurrentScreenRootDesigner.ScreenWindow.Name;

            AddNumericInputScript(screenName, controlName, ButtonConversionHelper.CreateEditMethod(controlName, valueVarName));

            // Fixed position and size values handed to LayoutControlOnScreen.
            AddAnalogNumericFx(valueVarName, 0.110, 0.475, 0.057, 0.05);
        }

        private void AddAnalogNumericFx(string name, double x, double y, double width, double height)
        {
            // The same decimal count feeds both the property and the display format, so the two
            // stay consistent.
            int numberOfDecimals = 0;
            AnalogNumericFX numberInput = new ()
            {
                Name = name,
                AutoStretchFont = false,
                FontSize = 5.00,
            };

            numberInput.SetValue(AnalogNumericFX.NumberOfDecimalsProperty, numberOfDecimals);
            numberInput.MinValue = GetValueAsDouble(Constants.ElementPropertyMinimum);
            numberInput.MaxValue = GetValueAsDouble(Constants.ElementPropertyMaximum);
            // The control is added to the screen before binding and layout are applied.
            ConverterApiService.AddControlToScreen(numberInput);
            SetDataItemBinding(Constants.ElementPropertyIoAddress, numberInput);
            numberInput.SetValue(AnalogNumericFX.DisplayFormatProperty, IoAddressParser.GetDisplayFormat(GetValue(Constants.ElementPropertyIoAddress, true), numberOfDecimals, false));
            ConverterApiService.LayoutControlOnScreen(numberInput, x, y, width, height);
            numberInput.ValidateValueOnInput = true;
        }

        private void AddNumericInputScript(string screenName, string controlName, string script)
        {
            // The event handler name below is derived from this script name.
            string scriptName = $"{controlName}" + Constants.ScriptNameAppendix;

            // Picks the first scripts project item whose document name matches the current screen.
            IDesignerProjectItem? projectItem = ProjectItemFinder.GetProjectItems(Type.GetType(Constants.TypeScriptsProjective)).FirstOrDefault(i => i.DesignerDocument != null && i.DesignerDocument.Name == screenName);
            if (projectItem is null)
            {
                return;
            }

            // Returns without changes if either the project item or the script editor service is
            // missing.
            if (ConverterApiService.CurrentDesignerHost.GetService(typeof(IScriptEditorService)) is not IScriptEditorService scriptEditorService)
            {
                return;
            }

            string screenScript = projectItem.DesignerDocument.ScriptText;
            // Falls back to the script editor's owner text when the document has no script of its
            // own.
            if (string.IsNullOrEmpty(screenScript))
            {
                screenScript = scriptEditorService.ScriptEditor.ScriptOwner.ScriptText;
            }

            // The button's clicked event is bound to a handler named after the script name plus
            // the event name.
            scriptEditorService.ScriptEventService.HookupEvent(ConvertedControl, Constants.ElementPropertyClicked, scriptName + Constants.ElementPropertyClicked);
            // string.Replace inserts the script before every occurrence of the namespace text; if
            // it never occurs, the script is stored unchanged.
            projectItem.DesignerDocument.ScriptText = screenScript.Replace(Constants.Namespace, script + Constants.Namespace);
        }

        #region IMacroActionHandler

        ConverterBase IMacroActionHandler.Converter => this;

        /// <summary>
        /// The null-forgiving operator passes the IO event value on as non-null.
        /// </summary>
        string IMacroActionHandler.IoEvent => GetValue(Constants.ElementPropertyIoEvent, true)!;

        string IMacroActionHandler.PressEventName => Constants.ElementPropertyClicked;

        string IMacroActionHandler.DownEventName => Constants.ButtonEventMouseDown;

        string IMacroActionHandler.UpEventName => Constants.ButtonEventMouseUp;

        /// <summary>
        /// These delegates point to the private methods below, which always act on
        /// ConvertedControl.
        /// </summary>
        Action<int> IMacroActionHandler.SetJumpAction => SetJumpAction;

        Action<string, string, string, object> IMacroActionHandler.CreateAndAddAction => CreateAndAddAction;

        Action<string> IMacroActionHandler.SetDataItemBinding => SetDataItemBinding;

        string IMacroActionHandler.CouldNotResolveEventTypeErrorMsg => Texts.CouldNotResolveButtonEventType;

        string IMacroActionHandler.CouldNotResolveActionErrorMsg => Texts.CouldNotResolveButtonActionType;

        System.Action IMacroActionHandler.SetupInputAnalog => SetupInputAnalog;

        #endregion

        #region IMacroActionHandler methods

        private void SetJumpAction(int screenNumber)
        {
            // The jump is attached to this button with the fixed goto-screen string.
            SetScreenJumpAction(ConvertedControl, screenNumber, Constants.GotoScreenStringCF);
        }

        private void CreateAndAddAction(string targetObjectName, string eventName, string actionType, object parameters)
        {
            // Forwards the request with ConvertedControl as source and null as the last argument.
            ConverterApiService.CreateAndAddAction(ConvertedControl, targetObjectName, eventName, actionType, parameters, null);
        }

        private void SetDataItemBinding(string address)
        {
            // Binds the given address to the converted button itself.
            SetDataItemBinding(address, ConvertedControl);
        }

        #endregion
    }
}
