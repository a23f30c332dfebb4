/*
 * Builds a row of key-field labels along the bottom of the imported screen. It uses the element's
 * ShowKey and Blinking values, the per-index KF_Text and KF_Description texts, and the field
 * count, padding and panel size from the import service. DoConvert computes one shared width and a
 * position for each field, and calls CreateKeyFieldLabelControl for each label it needs.
 * CreateKeyFieldLabelControl places the label on the screen and records it in importedControls.
 * DoConvert then groups the recorded labels into one rectangle covering the bottom 56 units.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using System.Windows;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverter("KeyField")]
    public class KeyFieldConverter : ConverterBase
    {
        private readonly ILazy<IInformationDesignerImportService> informationDesignerImportService;
        /// <summary>
        /// Holds the labels created by the current DoConvert run; it is cleared at the start of
        /// each run so that CreateGroup gathers only that run's labels.
        /// </summary>
        private readonly List<UIElement> importedControls;

        public KeyFieldConverter()
            : this(ServiceContainerCF.GetServiceLazy<IInformationDesignerImportService>())
        {
        }

        public KeyFieldConverter(ILazy<IInformationDesignerImportService> informationDesignerImportService)
        {
            this.informationDesignerImportService = informationDesignerImportService;
            this.importedControls = new List<UIElement>();
        }

        protected override void DoConvert()
        {
            base.DoConvert();

            // With zero key fields there is nothing to lay out, and returning here also keeps the
            // width formula below from dividing by zero.
            if (this.informationDesignerImportService.Value.NumberOfKeyFields == 0)
            {
                return;
            }

            this.importedControls.Clear();

            var sourcePanelScreenSize = this.informationDesignerImportService.Value.SourcePanelScreenSize;
            var showKey = this.GetValueAsBool("ShowKey");
            var blinking = this.GetValueAsInt("Blinking");
            var panelWidth = sourcePanelScreenSize.Width;
            var numberOfKeyFields = this.informationDesignerImportService.Value.NumberOfKeyFields;
            var defaultPadding = this.informationDesignerImportService.Value.KeyFieldsPadding;
            // Gives the width shared by every field; for example, panel width 804, 4 fields and
            // padding 9 give (804 - 4 - 3 - 45) / 4 = 188.
            var keyFieldWidth = (panelWidth - 4 - (numberOfKeyFields - 1) - (defaultPadding * 5)) / numberOfKeyFields;
            sourcePanelScreenSize = this.informationDesignerImportService.Value.SourcePanelScreenSize;
            var panelHeight = sourcePanelScreenSize.Height;
            // Two rows of height 28 fill the bottom 56 units: the text row sits at this y and the
            // description row sits 28 below it.
            var yPosition = panelHeight - 56;
            for (var i = 0; i < numberOfKeyFields; i++)
            {
                // Fields step by their width plus 4, so the example above puts them at x = 9, 201,
                // 393 and 585.
                var xPosition = defaultPadding + (i * (keyFieldWidth + 4));
                // A text label is created only when Blinking is exactly 1 and either ShowKey is
                // set or the default text is non-empty.
                if (blinking == 1 && (showKey || !string.IsNullOrEmpty(this.GetDefaultStringFromMultiLanguage("KF_Text" + i))))
                {
                    var keyfieldLabel = this.CreateKeyFieldLabelControl(
                        string.Format("{0}_{1}_{2}", ConverterConstants.TemplateLedName, "KF_Text", i),
                        this.GetDefaultStringFromMultiLanguage("KF_Text" + i),
                        xPosition,
                        yPosition,
                        keyFieldWidth,
                        28);
                    this.SetupMultiLanguageResources("KF_Text" + i, ConverterConstants.MultiLanguageScreenFolderName, keyfieldLabel);
                }

                // Description labels accept any Blinking of 1 or more, so a value above 1 yields
                // descriptions without text labels.
                if (blinking >= 1
                    && (showKey || !string.IsNullOrEmpty(this.GetDefaultStringFromMultiLanguage("KF_Description" + i))))
                {
                    var descriptionLabel = this.CreateKeyFieldLabelControl(
                        string.Format("{0}_{1}_{2}", ConverterConstants.TemplateLedName, "KF_Description", i),
                        this.GetDefaultStringFromMultiLanguage("KF_Description" + i),
                        xPosition,
                        yPosition + 28,
                        keyFieldWidth,
                        28);
                    this.SetupMultiLanguageResources("KF_Description" + i, ConverterConstants.MultiLanguageScreenFolderName, descriptionLabel);
                }
            }

            // Groups the collected labels in a rectangle that runs from the left padding to the
            // panel width minus padding, spanning both rows; it still runs when Blinking is 0 and
            // no label was made.
            this.ConverterApiService.CurrentScreenEditorCommands.CreateGroup(
                new Rect(new Point(defaultPadding, yPosition), new Point(panelWidth - defaultPadding, yPosition + 56)),
                this.importedControls.OfType<FrameworkElement>().ToList());
        }

        /// <summary>
        /// Creates a fixed-size white-on-black label with centered text, positions it and adds it
        /// to the screen, and records it so that DoConvert's grouping includes it.
        /// </summary>
        private Label CreateKeyFieldLabelControl(
            string name,
            string content,
            double xPosition,
            double yPosition,
            double width,
            double height)
        {
            var control = new Label
            {
                Name = name,
                Text = content,
                AutoStretchFont = false,
                AutoSize = false,
                TextHorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                TextVerticalAlignment = VerticalAlignment.Center,
                FontSize = 18,
                Width = width,
                Height = height,
                Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black),
                Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White)
            };

            this.ConverterApiService.LayoutControlOnScreen(control, xPosition, yPosition, width, height);
            this.ConverterApiService.AddControlToScreen(control);
            this.importedControls.Add(control);
            return control;
        }
    }
}
