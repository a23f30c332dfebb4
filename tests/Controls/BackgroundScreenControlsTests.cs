using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.DataSource;
using Core.Api.DI.PlatformFactory;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Keyboard;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Tests.Extensions;
using Xunit;
using Form = Peldevio.ApplicationFramework.Controls.Controls.Form;
using Label = Peldevio.ApplicationFramework.Controls.Controls.Label;
using Rectangle = System.Drawing.Rectangle;

namespace Tests.Controls
{
    /// <summary>
    /// The controls of the generated Background screen on a screen built and bound the way the
    /// generated code does it: values of tags reach them through data item proxies, and what the
    /// operator does with them reaches the tags.
    /// </summary>
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class BackgroundScreenControlsTests : IDisposable
    {
        private readonly Dictionary<string, Tag> tags = new Dictionary<string, Tag>();
        private readonly ServiceDouble<ISymbolServiceCF> symbols = new ServiceDouble<ISymbolServiceCF>();
        private readonly ServiceDouble<IDrawingServiceCF> drawing = new ServiceDouble<IDrawingServiceCF>();

        public BackgroundScreenControlsTests()
        {
            Register(typeof(IGlobalReferenceService), new TagLookup(tags));
            Register(typeof(ISymbolServiceCF), symbols.Service);
            Register(typeof(IDrawingServiceCF), drawing.Service);
            Register(typeof(IPlatformFactoryService), new PlatformFactory());
            Register(typeof(INativeAPI), new NativeAPIWinForms());
            // The keyboard helper is the first the process made (the desktop's, after a start through the platform factory), which reads the startup path.
            Register(typeof(Core.Api.Application.ICoreApplication), new Tests.CoreParts.TestApplication());
            // The application's thread helper may be an earlier test's, of a thread that has ended: this test's thread is the UI thread.
            typeof(PeldevioApplication).GetProperty("PeldevioThreadHelper", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            PeldevioApplication.Initialize();
            // The proxy factory keeps the proxy of a name, and with it the tag it found first.
            DataItemProxyFactory.Instance.Clear();
            foreach (string name in new[] { "Tags.R0", "Tags.D0", "Tags.D1", "Tags.A0" })
            {
                tags[name] = new Tag(name);
            }
        }

        private static void Register(Type service, object instance)
        {
            if (ServiceContainerCF.Instance.GetService(service) != null)
            {
                ServiceContainerCF.Instance.RemoveService(service);
            }

            ServiceContainerCF.Instance.AddService(service, instance);
        }

        public void Dispose()
        {
            ServiceContainerCF.Instance.RemoveService(typeof(IGlobalReferenceService));
            ServiceContainerCF.Instance.RemoveService(typeof(ISymbolServiceCF));
            ServiceContainerCF.Instance.RemoveService(typeof(IDrawingServiceCF));
            ServiceContainerCF.Instance.RemoveService(typeof(IPlatformFactoryService));
            ServiceContainerCF.Instance.RemoveService(typeof(INativeAPI));
            ServiceContainerCF.Instance.RemoveService(typeof(Core.Api.Application.ICoreApplication));
        }

        [Fact]
        public void TagValuesReachTheBoundControls()
        {
            using (var screen = new Screen())
            {
                SymbolCF lamp = screen.AddLamp();
                LinearMeterCF meter = screen.Add(new LinearMeterCF { Left = 578, Top = 320, Width = 33, Height = 119, Minimum = 0, Maximum = 1000, Orientation = OrientationCF.Vertical, IndicatorMargin = new ThicknessCF(7d, 7d, 7d, 7d) });
                SliderCF slider = screen.Add(new SliderCF { Left = 62, Top = 342, Width = 252, Height = 75, Minimum = 0, Maximum = 255, Orientation = OrientationCF.Horizontal, IndicatorMargin = new ThicknessCF(16d, 10d, 16d, 10d) });
                AnalogNumeric numeric = screen.Add(new AnalogNumeric { Left = 603, Top = 184, Width = 100, Height = 50, ReadOnly = true });
                screen.Bind(lamp, "Tags.R0", DataSourceUpdateMode.Never);
                screen.Bind(meter, "Tags.A0", DataSourceUpdateMode.Never);
                screen.Bind(slider, "Tags.D0", DataSourceUpdateMode.OnPropertyChanged);
                screen.Bind(numeric, "Tags.D1", DataSourceUpdateMode.OnPropertyChanged);
                screen.Show();

                tags["Tags.R0"].Change(1);
                tags["Tags.A0"].Change(250);
                tags["Tags.D0"].Change(128);
                tags["Tags.D1"].Change(7);
                DataItemProxyFactory.Instance.RefreshDataItems();

                Assert.Equal("led_green", lamp.CurrentSymbolItem.SymbolName);
                Assert.Equal(250d, meter.Value);
                Assert.Equal(128d, slider.Value);
                Assert.Equal("7", numeric.Text);

                tags["Tags.R0"].Change(0);
                DataItemProxyFactory.Instance.RefreshDataItems();
                Assert.Equal("led_red", lamp.CurrentSymbolItem.SymbolName);
            }
        }

        [Fact]
        public void DraggingTheSliderWritesItsTag()
        {
            using (var screen = new Screen())
            {
                SliderCF slider = screen.Add(new SliderCF { Left = 62, Top = 342, Width = 252, Height = 75, Minimum = 0, Maximum = 255, Orientation = OrientationCF.Horizontal, IndicatorMargin = new ThicknessCF(16d, 10d, 16d, 10d) });
                screen.Bind(slider, "Tags.D0", DataSourceUpdateMode.OnPropertyChanged);
                screen.Show();

                screen.Press(new Point(slider.Right - 2, slider.Top + slider.Height / 2));
                screen.Release(new Point(slider.Right - 2, slider.Top + slider.Height / 2));

                Assert.True(slider.Value > 128);
                Assert.Equal(slider.Value, tags["Tags.D0"].Written.Double);
            }
        }

        [Fact]
        public void PressingASymbolRunsItsAction()
        {
            using (var screen = new Screen())
            {
                SymbolCF slideSwitch = screen.AddLamp();
                screen.Bind(slideSwitch, "Tags.R0", DataSourceUpdateMode.Never);
                slideSwitch.MouseDown += (sender, e) => tags["Tags.R0"].Value = new VariantValue(slideSwitch.Value == 1 ? 0 : 1);
                screen.Show();

                screen.Press(new Point(slideSwitch.Left + 5, slideSwitch.Top + 5));
                screen.Release(new Point(slideSwitch.Left + 5, slideSwitch.Top + 5));
                DataItemProxyFactory.Instance.RefreshDataItems();

                Assert.Equal(1d, tags["Tags.R0"].Written.Double);
                Assert.Equal("led_green", slideSwitch.CurrentSymbolItem.SymbolName);
            }
        }

        [Fact]
        public void TheScreenPaintsItsShapesAndTexts()
        {
            using (var screen = new Screen())
            {
                screen.Add(new RectangleCF { Left = 10, Top = 10, Width = 100, Height = 50, Fill = new BrushCF(Color.Blue), Stroke = new BrushCF(Color.Yellow), BitmapEffect = new BitmapEffectCF() });
                screen.Add(new Line { X1 = 200, Y1 = 10, X2 = 200, Y2 = 200, StrokeThickness = 3, Stroke = new BrushCF(Color.Lime) });
                var label = screen.Add(new Label { Left = 300, Top = 10, Width = 100, Height = 30, Foreground = Color.White, FontSizePixels = 20 });
                label.Text = "Outputs";
                screen.Show();

                using (var bitmap = new Bitmap(screen.ClientSize.Width, screen.ClientSize.Height))
                {
                    screen.DrawToBitmap(bitmap, new Rectangle(Point.Empty, screen.ClientSize));
                    Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(60, 35).ToArgb());
                    Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(200, 100).ToArgb());
                    Assert.Contains(Color.White.ToArgb(), Pixels(bitmap, new Rectangle(300, 10, 100, 30)));
                }
            }
        }

        [Fact]
        public void ThePictureDrawsItsSymbolOverItsArea()
        {
            var logo = new ServiceDouble<INativeBitmap>().On("get_SymbolName", args => "jalritia_logo").Service;
            symbols.On("GetSymbol", args => (string)args[0] == "jalritia_logo" ? logo : null);
            var drawn = new List<Rectangle>();
            drawing.On("DrawImage", args =>
            {
                if (args[1] == logo)
                {
                    drawn.Add((Rectangle)args[2]);
                }

                return null;
            });

            using (var screen = new Screen())
            {
                var picture = new PictureCF { Left = 5, Top = 1, Width = 288, Height = 97, Stretch = true };
                ((System.ComponentModel.ISupportInitialize)picture).BeginInit();
                picture.SymbolName = "jalritia_logo";
                screen.Add(picture);
                ((System.ComponentModel.ISupportInitialize)picture).EndInit();
                screen.Show();

                using (var bitmap = new Bitmap(screen.ClientSize.Width, screen.ClientSize.Height))
                {
                    screen.DrawToBitmap(bitmap, new Rectangle(Point.Empty, screen.ClientSize));
                }
            }

            Assert.Contains(new Rectangle(5, 1, 288, 97), drawn);
        }

        [Fact]
        public void TheClockShowsThePanelsDateAndTime()
        {
            var now = new DateTime(2026, 12, 13, 14, 5, 0);
            Register(typeof(IDateTimeEditService), new ServiceDouble<IDateTimeEditService>().On("get_LocalTime", args => now).Service);
            try
            {
                using (var clock = new DigitalClockCF { DisplayFormat = DateTimeDisplayFormat.DateTime, ShowSeconds = false, ShowDayOfWeek = false })
                {
                    Assert.Equal(now.ToShortDateString() + " " + now.ToShortTimeString(), clock.Text);
                }
            }
            finally
            {
                ServiceContainerCF.Instance.RemoveService(typeof(IDateTimeEditService));
            }
        }

        private static IEnumerable<int> Pixels(Bitmap bitmap, Rectangle area)
        {
            for (int x = area.Left; x < area.Right; x++)
            {
                for (int y = area.Top; y < area.Bottom; y++)
                {
                    yield return bitmap.GetPixel(x, y).ToArgb();
                }
            }
        }

        /// <summary>
        /// A screen as the generated ones are: primitives added to DrawingPrimitives, bindings made
        /// in ConnectDataBindings with proxies of the tags.
        /// </summary>
        private sealed class Screen : Form
        {
            private readonly List<Action> bindings = new List<Action>();

            public Screen()
            {
                ClientSize = new Size(800, 480);
                FormBorderStyle = FormBorderStyle.None;
                Background = new BrushCF(Color.Black);
            }

            public T Add<T>(T primitive) where T : BaseObject
            {
                primitive.ScreenOwnerName = "Background";
                DrawingPrimitives.Add(primitive);
                return primitive;
            }

            public SymbolCF AddLamp()
            {
                var intervals = new SymbolIntervalMapper();
                intervals.Intervals.Add(new SymbolInterval { Value = new MultiSymbolItem { SymbolName = "led_red" } });
                intervals.Intervals.Add(new SymbolInterval { Start = 1, End = 1, Value = new MultiSymbolItem { SymbolName = "led_green" } });
                var lamp = new SymbolCF { Left = 354, Top = 200, Width = 130, Height = 38 };
                ((System.ComponentModel.ISupportInitialize)lamp).BeginInit();
                lamp.SymbolIntervalMapper = intervals;
                lamp.SymbolName = "led_red";
                Add(lamp);
                ((System.ComponentModel.ISupportInitialize)lamp).EndInit();
                return lamp;
            }

            public void Bind(BaseObject control, string tag, DataSourceUpdateMode mode)
            {
                bindings.Add(() =>
                {
                    var binding = new DynamicBinding("Value", DataItemProxyFactory.CreateProxy(tag), "Value", true, mode, VariantValueConverterCF.Default);
                    control.DataBindings.Add(binding);
                    m_DynamicBindings.Add(binding);
                });
            }

            public override void ConnectDataBindings()
            {
                base.ConnectDataBindings();
                bindings.ForEach(bind => bind());
            }

            public void Press(Point point)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
            }

            public void Release(Point point)
            {
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
            }
        }

        /// <summary>
        /// A tag as the data item proxies see it: its value, and writes to it kept.
        /// </summary>
        private sealed class Tag : IDataItemProxySource
        {
            private VariantValue value = new VariantValue(0);

            public Tag(string name)
            {
                Name = name;
            }

            public event EventHandler<ValueChangedEventArgs> ValueChange;

            public string Name { get; }

            public VariantValue Written { get; private set; }

            public object Value
            {
                get { return value; }
                set
                {
                    Written = value as VariantValue ?? new VariantValue(value);
                    Change(Written.Double);
                }
            }

            public VariantValue[] Values
            {
                get { return new[] { value }; }
                set { Value = value[0]; }
            }

            public BEDATATYPE GlobalDataTypeOrDataTypeIfDefault
            {
                get { return BEDATATYPE.DOUBLE; }
            }

            public bool IsQualityChanged
            {
                get { return false; }
            }

            public short ArraySize
            {
                get { return 1; }
            }

            public void Change(double newValue)
            {
                value = new VariantValue(newValue);
                ValueChange?.Invoke(this, new ValueChangedEventArgs(value));
            }
        }

        /// <summary>
        /// The platform factory as far as the controls use it: the keyboard helper of this platform.
        /// </summary>
        private sealed class PlatformFactory : IPlatformFactoryService
        {
            public T Create<T>() where T : class
            {
                return typeof(T) == typeof(IKeyboardHelper) ? new KeyboardHelperCF() as T : null;
            }
        }

        private sealed class TagLookup : IGlobalReferenceService
        {
            private readonly Dictionary<string, Tag> tags;

            public TagLookup(Dictionary<string, Tag> tags)
            {
                this.tags = tags;
            }

            public bool Exists(string path)
            {
                return tags.ContainsKey(path);
            }

            public T GetObject<T>(string path) where T : class
            {
                Tag tag;
                return tags.TryGetValue(path, out tag) ? tag as T : null;
            }

            public T[] GetObjects<T>(bool includeMembers = true) where T : class
            {
                return new T[0];
            }

            public T[] GetObjects<T>(string rootName, bool includeMembers = true) where T : class
            {
                return new T[0];
            }

            public void RegisterPathLookupIndex(IPathLookupIndex pathLookupIndex)
            {
            }

            public void UnregisterPathLookupIndex(IPathLookupIndex pathLookupIndex)
            {
            }
        }
    }
}
