using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.CustomerExtensions.NeedleAppearance.Syvivex;
using Peldevio.ApplicationFramework.CustomerExtensions.NeedleAppearance.ThrusterNeedle;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Controls.CircularMeter;
using Tests.CoreParts;
using Xunit;
using Rectangle = System.Drawing.Rectangle;

namespace Tests.Extensions
{
    [Collection(ServiceContainerCollection.Name)]
    public class NeedleAppearanceTests
    {
        private static readonly Rectangle Area = new Rectangle(0, 0, 200, 200);

        /// <summary>
        /// Paints a 200x200 circular meter at 25 of 0..100 with the given needle appearance, as a
        /// screen paints it, and gives back where its red indicator landed.
        /// </summary>
        private static HashSet<Point> PaintMeter(string needleAppearance)
        {
            var meter = new CircularMeterCF { Left = Area.Left, Top = Area.Top, Width = Area.Width, Height = Area.Height, Minimum = 0, Maximum = 100, IndicatorLength = 80, IndicatorWidth = 10, IndicatorMargin = new ThicknessCF(10d, 10d, 10d, 10d) };
            ((ISupportInitialize)meter).BeginInit();
            meter.IndicatorColor = new BrushCF(Color.Red);
            meter.NeedleAppearance = needleAppearance;
            meter.Value = 25;
            ((ISupportInitialize)meter).EndInit();

            var red = new HashSet<Point>();
            using (var bitmap = new Bitmap(Area.Width, Area.Height))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                var paint = new PaintEventArgs(graphics, Area);
                OffscreenGraphics g = OffscreenGraphics.Instance;
                g.BeginPaint(false, paint);
                g.FillRectangle(Brushes.White, Area);
                meter.OnPaint(g);
                g.EndPaint(paint);
                for (int x = 0; x < Area.Width; x++)
                {
                    for (int y = 0; y < Area.Height; y++)
                    {
                        if (bitmap.GetPixel(x, y).ToArgb() == Color.Red.ToArgb())
                            red.Add(new Point(x, y));
                    }
                }
            }

            return red;
        }

        [Fact]
        public void TheExtensionsNeedlesDrawTheCircularMeterWhoseAppearanceNamesThem()
        {
            var toolManager = Start.CreateToolManager(Start.WriteToolList(
                Start.RuntimeTool(typeof(NeedleAppearanceToolCF)),
                Start.RuntimeTool(typeof(SyvivexNeedleAppearanceRuntimeTool)),
                Start.RuntimeTool(typeof(ThrusterNeedleAppearanceRuntimeTool))));
            toolManager.LoadTools();
            toolManager.Start();
            ServiceContainerCF.Instance.AddService(typeof(IDrawingServiceCF), new ServiceDouble<IDrawingServiceCF>().Service);
            ServiceContainerCF.Instance.AddService(typeof(IRenderableControlService), new ServiceDouble<IRenderableControlService>().Service);

            HashSet<Point> needle = PaintMeter(CircularMeterCF.DefaultNeedleAppearance);
            HashSet<Point> thruster = PaintMeter("Thruster");
            HashSet<Point> corkScrew = PaintMeter("NeedleShape29");
            HashSet<Point> unknown = PaintMeter("NoSuchNeedle");

            Assert.NotEmpty(needle);
            Assert.NotEmpty(thruster);
            Assert.False(thruster.SetEquals(needle));
            Assert.False(corkScrew.SetEquals(needle));
            // A name no renderer registered falls back to the default needle.
            Assert.True(unknown.SetEquals(needle));
        }
    }
}
