using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Bevel;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// The converter class of KeyBox.
    /// </summary>
    [ElementConverter("GrKeyBox")]
    public class KeyBoxConverter : GraphicsControlConverter
    {
        /// <summary>
        /// The unit the keys' stroke, bevel and border offset are parts of: a tenth of it makes the
        /// key's 1-pixel stroke.
        /// </summary>
        private const float WidthDivider = 10f;

        /// <summary>
        /// The list of grouping controls.
        /// </summary>
        private readonly List<UIElement> groupingControls;

        /// <summary>
        /// The list of controls to group.
        /// </summary>
        private readonly List<UIElement> controlsToGroup;

        /// <summary>
        /// Keeps the count of controls in each screen.
        /// </summary>
        private readonly Dictionary<string, int> screenToControlCountTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyBoxConverter"/> class.
        /// </summary>
        public KeyBoxConverter()
        {
            this.controlsToGroup = new List<UIElement>();
            this.groupingControls = new List<UIElement>();
            this.screenToControlCountTable = new Dictionary<string, int>();
        }

        /// <summary>
        /// Do the conversion.
        /// </summary>
        protected override void DoConvert()
        {
            // Clear the list.
            this.controlsToGroup.Clear();

            this.groupingControls.Clear();
            var activeScreenName = ((IScreen)this.ConverterApiService.CurrentScreenRootDesigner.ScreenWindow).Name;
            // The per-screen counter keeps key names unique when a screen holds several key boxes.
            if (!this.screenToControlCountTable.ContainsKey(activeScreenName))
            {
                this.screenToControlCountTable[activeScreenName] = 0;
            }

            // The first key box on a screen uses count 1, so its keys are named with the converted
            // name, then 1, then the key index.
            this.screenToControlCountTable[activeScreenName]++;

            this.Left = this.GetLeft();
            this.Top = this.GetTop();
            this.Size = this.GetSize(null);
            var yStep = this.GetValueAsInt(ConversionAttributes.NumberOfKeys);
            var keyWidth = this.Size.X;
            // Keys split the box height evenly in a single column. For example, a height of 120
            // with 4 keys gives keys 30 high at Top, Top+30, Top+60 and Top+90. A key count of
            // zero makes this an integer division by zero if Size.Y is an integer; if it is
            // floating point, the height is infinite and no keys are made.
            var keyHeight = this.Size.Y / yStep;

            for (var i = 0; i < yStep; i++)
            {
                var positionX = this.Left;
                var positionY = this.Top + (i * keyHeight);
                // Key names concatenate the counter and the index with no separator, so counter 1
                // with key 11 and counter 11 with key 1 both give "…111".
                this.CreateKeyboardKeys(string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", this.ConvertedObjectName, this.screenToControlCountTable[activeScreenName], i), positionX, positionY, keyWidth, keyHeight);
            }

            // The group rectangle covers the whole imported box. Inner border shapes are listed
            // before the key shapes.
            var keysGroup = this.ConverterApiService.CurrentScreenEditorCommands.CreateGroup(new Rect(new Point(Left, Top), new Point(Left + Size.X, Top + Size.Y)), this.groupingControls.Concat(this.controlsToGroup).OfType<FrameworkElement>().ToList());

            // The group, not any single key, becomes the converted object, so later property steps
            // apply to the converter's lists.
            this.ConvertedObject = keysGroup;
        }

        /// <summary>
        /// Sets the fill color.
        /// </summary>
        protected override void SetFillColor()
        {
            // Only the key shapes get the gradient fill. The inner borders are made transparent so
            // the key fill shows through.
            foreach (var control in this.controlsToGroup)
            {
                ConversionHelper.SetFillColors(control, this.GetValue(m_GradientModeTag), this.GetValueAsInt(m_BackgroundStartGradientColorTag), this.GetValueAsInt(m_BackgroundEndGradientColorTag));
            }

            foreach (var control in this.groupingControls)
            {
                SetTransparent(control);
            }
        }

        /// <summary>
        /// Sets the security level.
        /// </summary>
        protected override void SetSecurityLevel()
        {
        }

        /// <summary>
        /// Creates the keyboard keys.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="positionX">The x coordinates.</param>
        /// <param name="positionY">The y coordinates.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        private void CreateKeyboardKeys(string name, double positionX, double positionY, double width, double height)
        {
            // the key
            var key = new Rectangle { Name = name, Width = width, Height = height, StrokeThickness = (0.1f * WidthDivider), Stroke = new SolidColorBrush(ConversionHelper.ConvertToColorFX(this.GetValueAsInt(m_BackgroundStartGradientColorTag))), BevelEffectInfo = new BevelEffectInfo { Width = (0.25f * WidthDivider), Style = BevelStyle.Sunken } };

            // umfassung
            var umfassung = new Rectangle { Name = name + "_BORDER", Width = width - (0.1f * WidthDivider), Height = height - (0.1f * WidthDivider), StrokeThickness = (0.25f * WidthDivider), Stroke = new SolidColorBrush(ConversionHelper.ConvertToColorFX(this.GetValueAsInt(m_BackgroundStartGradientColorTag))), BevelEffectInfo = new BevelEffectInfo { Width = (0.25f * WidthDivider), Style = BevelStyle.Sunken } };

            // add to screen
            this.ConverterApiService.AddControlToScreen(key);
            // Both shapes are added to the screen before layout, and each is laid out with its own
            // position and size.
            this.ConverterApiService.AddControlToScreen(umfassung);

            // The inner border is offset by 0.25 of WidthDivider but only shrunk by 0.1, so it
            // reaches slightly past the key's right and bottom edges.
            this.ConverterApiService.LayoutControlOnScreen(umfassung, positionX + (0.25f * WidthDivider), positionY + (0.25f * WidthDivider), width - (0.1f * WidthDivider), height - (0.1f * WidthDivider));
            this.ConverterApiService.LayoutControlOnScreen(key, positionX, positionY, width, height);

            // assign
            this.controlsToGroup.Add(key);
            this.groupingControls.Add(umfassung);
        }

        /// <summary>
        /// Sets the control transparent.
        /// </summary>
        /// <param name="control">The control.</param>
        private static void SetTransparent(UIElement control)
        {
            // Controls without an appearance adapter or a default fill are left unchanged.
            var adapter = AppearanceAdapterService.GetAdapter(control);

            var fillInfo = adapter?.DefaultFillInfo;

            if (fillInfo == null)
            {
                return;
            }

            fillInfo.Brush = new SolidColorBrush(Colors.Transparent);
            // The fill info is written back to the adapter so that the brush change takes effect.
            adapter.DefaultFillInfo = fillInfo;
        }
    }
}
