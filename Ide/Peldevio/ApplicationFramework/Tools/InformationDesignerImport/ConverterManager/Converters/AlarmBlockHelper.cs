using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Core.Api.Actions.Interfaces;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Graphics.Controls;
using Peldevio.ApplicationFramework.Controls.Alarm;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Peldevio.ApplicationFramework.Tools.Properties;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Helper class for the conversion of alarm blocks.
    /// </summary>
    public class AlarmBlockHelper
    {
        #region Properties

        /// <summary>
        /// Gets lazy-loaded <see cref="IMultiLanguageServiceCF"/> object.
        /// </summary>
        private readonly ILazy<IMultiLanguageServiceCF> _multiLanguageService;

        /// <summary>
        /// Gets lazy-loaded <see cref="IInformationDesignerImportService"/> object.
        /// </summary>
        private readonly ILazy<IInformationDesignerImportService> _informationDesignerImportService;

        /// <summary>
        /// Gets lazy-loaded <see cref="IConverterApiService"/> object.
        /// </summary>
        private readonly ILazy<IConverterApiService> _converterApiService;

        private IConverterApiService ConverterApiService { get { return _converterApiService.Value; } }

        private IInformationDesignerImportService InformationDesignerImportService { get { return _informationDesignerImportService.Value; } }

        private IMultiLanguageServiceCF MultiLanguageService { get { return _multiLanguageService.Value; } }

        /// <summary>
        /// ProjectArea name used for templates.
        /// </summary>
        private const string TemplateProjectAreaName = "templateProjectArea";

        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmBlockHelper"/> class.
        /// This constructor initializes lazy-loaded objects.
        /// </summary>
        public AlarmBlockHelper()
            : this(ServiceContainerCF.GetServiceLazy<IMultiLanguageServiceCF>(),
            ServiceContainerCF.GetServiceLazy<IInformationDesignerImportService>(),
            ServiceContainerCF.GetServiceLazy<IConverterApiService>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmBlockHelper"/> class.
        /// </summary>
        /// <param name="multiLanguageServiceLazy">The <see cref="IMultiLanguageServiceCF"/> lazy object.</param>
        /// <param name="informationDesignerImportServiceLazy">The <see cref="IInformationDesignerImportService"/> lazy object.</param>
        /// <param name="converterApiServiceLazy">The <see cref="IConverterApiService"/> lazy object.</param>
        private AlarmBlockHelper(ILazy<IMultiLanguageServiceCF> multiLanguageServiceLazy,
            ILazy<IInformationDesignerImportService> informationDesignerImportServiceLazy,
            ILazy<IConverterApiService> converterApiServiceLazy)
        {
            _multiLanguageService = multiLanguageServiceLazy;
            _informationDesignerImportService = informationDesignerImportServiceLazy;
            _converterApiService = converterApiServiceLazy;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles the alarm screen.
        /// </summary>
        /// <param name="screenName">The screenName.</param>
        public void HandleAlarmScreen(string screenName)
        {
            // remove resources.
            foreach (var element in ConverterApiService.CurrentScreenDesignerView.Elements.ToList())
            {
                // Only elements carrying an "ActionOnTable" action survive. Every other element
                // loses its text resources before it leaves the screen, so no orphaned language
                // entries remain.
                if (!IsActionOnTableNeeded(element))
                {
                    MultiLanguageService.RemoveAllResourceItems(screenName, element.Name);

                    ConverterApiService.CurrentScreenDesignerView.RemoveElement(element);
                }
            }

            // Defaults to the whole target screen. A key panel template uses its reserved alarm
            // rectangle instead, when that rectangle exists by name. If no single rectangle
            // matches, the screen size stays; more than one match makes SingleOrDefault throw.
            var buttonSize = InformationDesignerImportService.TargetType.ScreenSize;

            // check whether the type is key panel and converting a template
            if (InformationDesignerImportService.IsKeyPanelTemplateConversionInProgress)
            {
                // if key panel get the size of its alarm reserved area.
                var rectangle = ((IDesignerProjectItem)InformationDesignerImportService.KeyPanelImportProjectItem).DesignerHost
                    .GetService<IScreenDesignerView>().Elements.OfType<Rectangle>()
                    .SingleOrDefault(a => a.Name == Constants.StandardAlarmStringMessageID);
                if (rectangle != null)
                {
                    buttonSize = new Size(rectangle.Width, rectangle.Height);
                }
            }

            // The width is split 65/35 between list and button. For example, 800 px gives a 520 px
            // list and a 280 px button. Without a button the list takes the full width.
            var controlWidth = buttonSize.Width * 0.65;
            var buttonWidth = buttonSize.Width * 0.35;

            // the element left on the screen
            var button = ConverterApiService.CurrentScreenDesignerView.Elements.ToList().FirstOrDefault();

            // control
            var newControl = new AlarmViewerFX();

            // The font is only applied when the kept element is a Control; other element types
            // keep their font.
            var buttonActive = button as Control;

            // Changing the font size for the key panel.
            if (StyleHelper.CurrentTerminalGroup == TerminalGroup.KeyPanels)
            {
                // Key panels use a fixed viewer button width and the smaller font. The column
                // adjustment below also reserves no button column for key panels.
                newControl.ButtonWidth = Constants.AlarmViewerButtonWidthAdjustment;
                newControl.FontSize = Constants.KeyPanelAlarmViewerControlFontSize;

                if (buttonActive != null)
                {
                    buttonActive.FontSize = Constants.KeyPanelAlarmViewerControlFontSize;
                }
            }
            else
            {
                newControl.FontSize = Constants.StandardAlarmViewerControlFontSize;

                if (buttonActive != null)
                {
                    buttonActive.FontSize = Constants.StandardAlarmViewerControlFontSize;
                }
            }

            // This must run before layout, because the height passed in is the full area height
            // that the list will receive.
            AdjustButtonWidthAndHeight(newControl, buttonSize.Height);
            ConverterApiService.AddControlToScreen(newControl);

            if (button != null)
            {
                // The button sits to the right of the list, starting at the import offset plus the
                // list width, at the same top and height.
                ConverterApiService.LayoutControlOnScreen(button, InformationDesignerImportService.ImportAreaOffset.X + controlWidth, InformationDesignerImportService.ImportAreaOffset.Y, buttonWidth, buttonSize.Height);
                ConverterApiService.LayoutControlOnScreen(newControl, InformationDesignerImportService.ImportAreaOffset.X, InformationDesignerImportService.ImportAreaOffset.Y, controlWidth, buttonSize.Height);
            }
            else
            {
                ConverterApiService.LayoutControlOnScreen(newControl, InformationDesignerImportService.ImportAreaOffset.X, InformationDesignerImportService.ImportAreaOffset.Y, controlWidth + buttonWidth, buttonSize.Height);
            }

            // AdjustViewerColums
            AdjustViewerHorizontalColumns(newControl);
        }

        /// <summary>
        /// Adjusting viewer horizontal columns.
        /// </summary>
        /// <param name="control">The control.</param>
        private void AdjustViewerHorizontalColumns(AlarmViewerFX control)
        {
            {
                // Adjust the horizontal columns width
                {
                    var buttonColumnWidth = StyleHelper.CurrentTerminalGroup == TerminalGroup.KeyPanels
                        ? 0
                        : control.ButtonWidth + Constants.AlarmViewerButtonMargin;

                    // get the visible columns.
                    IColumnInfo[] columnInfoArray = control.VisibleColumns;

                    // Widths change only when all three columns are visible; otherwise the viewer
                    // keeps its default column widths.
                    IColumnInfo timeColumn = columnInfoArray.FirstOrDefault(a => a.MappingName.Equals("Time"));
                    IColumnInfo dateColumn = columnInfoArray.FirstOrDefault(a => a.MappingName.Equals("Date"));
                    IColumnInfo stateColumn = columnInfoArray.FirstOrDefault(a => a.MappingName.Equals("State"));

                    //Adjusting the Time and Date column width
                    if (timeColumn != null && dateColumn != null && stateColumn != null)
                    {
                        var stateMessageSize = GetMessageSize(GetMaxStateString(), control);

                        // Measures a sample built from the current culture's short date and long
                        // time patterns, upper-cased so that pattern letters measure at their
                        // widest form. The date column then fits a full date and time in the
                        // viewer's own font.
                        var dateMessageSize = GetMessageSize((CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " +
                                                              CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern)
                                                              .ToUpper(), control);

                        dateColumn.ColumnWidth = Math.Round(dateMessageSize.Width) + Constants.AdditionalPadding;
                        // The time column is sized from the longest state text, not from a time
                        // string. Its width is the measured pixel width rounded, plus padding.
                        timeColumn.ColumnWidth = Math.Round(stateMessageSize.Width) + Constants.AdditionalPadding;

                        // The state column takes whatever width is left after the date and time
                        // columns, padding, the viewer's button column and the button margin. On a
                        // narrow screen this can come out small or negative, since nothing here
                        // clamps it.
                        var remainingWidth = control.Width - (dateColumn.ColumnWidth + timeColumn.ColumnWidth + Constants.AlarmViewerColumnPadding + buttonColumnWidth + Constants.AlarmbuttonMargin);
                        stateColumn.ColumnWidth = remainingWidth;

                        // Set visible columns
                        control.VisibleColumns = columnInfoArray;
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts the button width and height.
        /// </summary>
        /// <param name="control">The alarm control.</param>
        /// <param name="totalHeight">The total height.</param>
        private static void AdjustButtonWidthAndHeight(AlarmViewerFX control, double totalHeight)
        {
            {
                //Code added in order to adjust ButtonHeight for the alarmControl
                double buttonTotalHeight = 0;

                // Sums the heights of the viewer's own buttons; when they would not fit in the
                // available height, each button is shrunk so the stack fits without a scroll bar.
                // If they already fit, height and margin stay as they are.
                control.ButtonStackPanel.Children.OfType<System.Windows.Controls.Button>().Each(a => buttonTotalHeight += a.Height);

                if (buttonTotalHeight > totalHeight)
                {
                    var totalButton = control.ButtonStackPanel.Children.OfType<System.Windows.Controls.Button>().Count();

                    // Adjusting the button height
                    var buttonSize = totalHeight / (totalButton - Constants.AlarmViewerButtonIndexOffset);

                    //Adjusting the button margin to 1 so that button height padding will be set perfectly
                    control.ButtonMargin = 1;

                    // Adjusting the button height and keeping some padding
                    // So that scroll bar of the panel will not come
                    control.ButtonHeight = buttonSize - Constants.AlarmViewerButtonHeightOffset;
                }
            }
        }

        /// <summary>
        /// This method gets the longest state text.
        /// </summary>
        /// <returns>State string.</returns>
        private string GetMaxStateString()
        {
            // Get all Alarm state and get longest alarm string
            var alarmState = (AlarmState[])Enum.GetValues(typeof(AlarmState));
            // Compares by character count, not by rendered width. On equal length the first state
            // in enum order wins.
            string stateMessage = string.Empty;
            for (int indx = 0; indx < alarmState.Length; indx++)
            {
                var localizedString = AlarmEventLight.GetStateDisplayText(alarmState[indx]);

                if (localizedString.Length > stateMessage.Length)
                {
                    stateMessage = localizedString;
                }
            }

            return stateMessage;
        }

        /// <summary>
        /// This method gets the message size.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="control">AlarmViewer control.</param>
        /// <returns>Message size.</returns>
        private Size GetMessageSize(string message, AlarmViewerFX control)
        {
            // Measures with the viewer's font family, style, weight, stretch and size, so fonts
            // must be set on the control before columns are adjusted. The returned height is the
            // font size, not the measured text height.
            var formattedText = new FormattedText(
                                        message,
                                        CultureInfo.CurrentCulture,
                                        FlowDirection.LeftToRight,
                                        new Typeface(
                                        control.FontFamily,
                                            control.FontStyle,
                                            control.FontWeight,
                                            control.FontStretch
                                        ),
                                        control.FontSize,
                                        Brushes.Black,
                                        new NumberSubstitution(),
                                        1.25);

            return new System.Windows.Size(formattedText.Width, control.FontSize);
        }

        /// <summary>
        /// Method to find if action is needed in Alarm screen
        /// </summary>
        /// <param name="element">control element</param>
        /// <returns>flag</returns>
        private bool IsActionOnTableNeeded(FrameworkElement element)
        {
            // If the action service is missing, no element counts as needing the table action, so
            // every element is removed.
            IActionService actionService = ServiceContainerCF.GetServiceSafe<IActionService>();
            if (actionService != null)
            {
                using (IEnumerator<IAction> iterator = actionService.GetActionList(element).GetEnumerator())
                {
                    while (iterator.MoveNext())
                    {
                        // Matches on the action name only, exactly and case-sensitively.
                        if (iterator.Current.Name == "ActionOnTable")
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
