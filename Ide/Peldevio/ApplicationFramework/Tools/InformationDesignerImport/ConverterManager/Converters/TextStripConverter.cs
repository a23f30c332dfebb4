/*
 * After the base control conversion, styles a button on the template screen using the imported
 * text strip. The element's Index picks the group that holds a Symbol named templateLED plus that
 * index, and the first Button in that group receives the strip's text, font size, colors and
 * alignment. Nothing is changed when no template screen name is set, or when the screen, group or
 * button cannot be found.
 */
#region Usings

using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Interfaces;

#endregion


namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using Symbol = Peldevio.ApplicationFramework.Controls.Symbol.Symbol;

    [ElementConverter("TextStrip")]
    public class TextStripConverter : ControlConverter
    {
        #region Private Fields

        /// <summary>
        /// Joined with the Index value to form the symbol name; for example, Index 5 gives
        /// templateLED5.
        /// </summary>
        private const string TEMLATE_LED_PREFIX = "templateLED";
        private readonly ILazy<IProjectItemFinder> _projectItemFinder;

        #endregion


        #region C'Tor / D'Tor

        public TextStripConverter() : this(ServiceContainerCF.GetServiceLazy<IProjectItemFinder>())
        {
        }

        public TextStripConverter(ILazy<IProjectItemFinder> projectItemFinder)
        {
            this._projectItemFinder = projectItemFinder;
        }

        #endregion


        #region Overrides

        protected override void DoConvert()
        {
            base.DoConvert();

            // Without a template screen there is no button to style, so only the base conversion
            // applies.
            if (string.IsNullOrEmpty(this.InformationDesignerImportService.TemplateScreenName))
            {
                return;
            }

            var index = this.GetValueAsInt("Index");

            var text = this.GetValue("Text", true);

            var projectItem = this._projectItemFinder.Value.GetProjectItem(this.InformationDesignerImportService.TemplateScreenName) as IDesignerProjectItem;
            var designer = (projectItem == null) ? null : projectItem.DesignerHost.GetService<IScreenDesignerView>();
            // SingleOrDefault throws if more than one group holds a matching symbol, and gives
            // null if none does.
            var group = (designer == null) ? null : designer.Elements.OfType<IGroup>().SingleOrDefault(x => x.Items.OfType<Symbol>().Any(y => y.Name == $"{TEMLATE_LED_PREFIX}{index}"));
            // Each lookup step passes null on when its source is missing, so any missing link ends
            // in a null button.
            var button = group?.Items.OfType<Button>().FirstOrDefault();

            // Don't convert newly added LED control, that will be serialized anyway later on.
            if (button == null)
            {
                return;
            }

            button.MultiLine = true;
            this.SetTextAlignment(button);
            button.WordWrap = true;
            button.FontSize = this.GetValueAsDouble("Font_size");
            button.Foreground = new SolidColorBrush(GetMediaColorFromhexColor(this.GetValue("Font_color", true)));
            this.SetVerticalTextAlignment(button);
            // Regex.Unescape turns escape sequences stored in the imported text, such as \n, into
            // real characters, so multi-line text breaks where intended.
            button.Text = Regex.Unescape(text);
            button.Background = new SolidColorBrush(GetMediaColorFromhexColor(this.GetValue("Bk_color", true)));
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Matches LineAlignment against the enum names Top, Center and Bottom. Any other value
        /// leaves the alignment unchanged, as does a control that is not an ITextAlignmentItem.
        /// </summary>
        private void SetVerticalTextAlignment(UIElement control)
        {
            var textAlignable = control as ITextAlignmentItem;

            if (textAlignable == null)
            {
                return;
            }

            var verticalAlignment = this.GetValue("LineAlignment", true);

            if (verticalAlignment == VerticalAlignment.Top.ToString())
            {
                textAlignable.TextVerticalAlignment = VerticalAlignment.Top;
            }
            else if (verticalAlignment == VerticalAlignment.Center.ToString())
            {
                textAlignable.TextVerticalAlignment = VerticalAlignment.Center;
            }
            else if (verticalAlignment == VerticalAlignment.Bottom.ToString())
            {
                textAlignable.TextVerticalAlignment = VerticalAlignment.Bottom;
            }
        }

        /// <summary>
        /// Expects three comma-separated decimal byte values; for example, "255,128,0" gives R 255,
        /// G 128, B 0. Fewer than three parts, or values outside 0 to 255, throw.
        /// </summary>
        private static System.Windows.Media.Color GetMediaColorFromhexColor(string rgb)
        {
            var parts = rgb.Split(',');
            return System.Windows.Media.Color.FromRgb(byte.Parse(parts[0]), byte.Parse(parts[1]), byte.Parse(parts[2]));
        }

        #endregion
    }
}
