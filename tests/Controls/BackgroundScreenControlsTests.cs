using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Windows.Forms;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Engine.DI.PlatformFactory;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Drawing;
using Peldevio.ApplicationFramework.Tools.Native;
using Peldevio.ApplicationFramework.Tools.Symbol;
using Tests.CoreParts;
using Xunit;
using Form = Peldevio.ApplicationFramework.Controls.Controls.Form;
using Label = Peldevio.ApplicationFramework.Controls.Controls.Label;
using Rectangle = System.Drawing.Rectangle;

namespace Tests.Controls
{
    /// <summary>
    /// The generated Background screen's shapes, texts and picture, painted on a screen through the runtime's
    /// platform factory, native, drawing and symbol tools (the symbols from the project's Symbols.zip, refused once changed).
    /// Its tag-bound controls and clock are tested through the program's start (tests/Start).
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public class BackgroundScreenControlsTests : IDisposable
    {
        private readonly IToolManager toolManager;

        public BackgroundScreenControlsTests()
        {
            // The project's Globals, whose settings the symbol service reads (made before the tools: it starts a tool manager of its own).
            ServiceContainerCF.Instance.Clear();
            GlobalsBase.IsCompiledForCE = true;
            Start.SetGlobals(new Peldevio.ApplicationFramework.Generated.Globals());
            toolManager = Start.CreateToolManager(Start.WriteToolList(
                Start.RuntimeTool(typeof(PlatformFactoryToolCF)),
                Start.RuntimeTool(typeof(NativeToolCF)),
                Start.RuntimeTool(typeof(DrawingToolCF)),
                Start.RuntimeTool(typeof(SymbolServiceCF))));
            toolManager.LoadTools();
            toolManager.Start();
            // The application's thread helper may be an earlier test's, of a thread that has ended: this test's thread is the UI thread.
            typeof(PeldevioApplication).GetProperty("PeldevioThreadHelper", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            PeldevioApplication.Initialize();
        }

        public void Dispose()
        {
            toolManager.Stop();
        }

        [Fact]
        public void TheScreenPaintsItsShapesAndTexts()
        {
            using (var screen = NewScreen())
            {
                screen.DrawingPrimitives.Add(new RectangleCF { Left = 10, Top = 10, Width = 100, Height = 50, Fill = new BrushCF(Color.Blue), Stroke = new BrushCF(Color.Yellow), BitmapEffect = new BitmapEffectCF() });
                screen.DrawingPrimitives.Add(new Line { X1 = 200, Y1 = 10, X2 = 200, Y2 = 200, StrokeThickness = 3, Stroke = new BrushCF(Color.Lime) });
                var label = new Label { Left = 300, Top = 10, Width = 100, Height = 30, Foreground = Color.White, FontSizePixels = 20 };
                screen.DrawingPrimitives.Add(label);
                label.Text = "Outputs";

                using (var bitmap = Paint(screen))
                {
                    Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(60, 35).ToArgb());
                    Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(200, 100).ToArgb());
                    Assert.Contains(Color.White.ToArgb(), Pixels(bitmap, new Rectangle(300, 10, 100, 30)));
                }
            }
        }

        [Fact]
        public void ARectangleWithoutABitmapEffectPaintsItsFill()
        {
            using (var screen = NewScreen())
            {
                screen.DrawingPrimitives.Add(new RectangleCF { Left = 10, Top = 10, Width = 100, Height = 50, Fill = new BrushCF(Color.Blue), Stroke = new BrushCF(Color.Yellow) });

                using (var bitmap = Paint(screen))
                {
                    Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(60, 35).ToArgb());
                }
            }
        }

        [Fact]
        public void ATextThatMayNotWrapStaysOnOneLine()
        {
            using (var screen = NewScreen())
            {
                var label = new Label { AutoSize = false, Left = 300, Top = 10, Width = 60, Height = 150, Foreground = Color.White, FontSizePixels = 20 };
                screen.DrawingPrimitives.Add(label);
                label.Text = "Outputs Outputs Outputs";

                using (var bitmap = Paint(screen))
                {
                    // one line of a 20 px font is less than 40 px high
                    var rows = Enumerable.Range(10, 150).Where(y => Pixels(bitmap, new Rectangle(300, y, 60, 1)).Contains(Color.White.ToArgb())).ToList();
                    Assert.NotEmpty(rows);
                    Assert.True(rows.Last() - rows.First() < 40, "the text spans rows " + rows.First() + " to " + rows.Last());
                }
            }
        }

        [Fact]
        public void ThePictureDrawsItsSymbolOverItsArea()
        {
            using (var screen = NewScreen())
            {
                var picture = new PictureCF { Left = 5, Top = 1, Width = 288, Height = 97, Stretch = true };
                ((System.ComponentModel.ISupportInitialize)picture).BeginInit();
                picture.SymbolName = "jalritia_logo";
                screen.DrawingPrimitives.Add(picture);
                ((System.ComponentModel.ISupportInitialize)picture).EndInit();

                using (var bitmap = Paint(screen))
                {
                    // the project's logo (a blank image) at the middle of the picture, the screen's background beside it
                    Assert.NotEqual(bitmap.GetPixel(700, 400), bitmap.GetPixel(149, 49));
                }
            }
        }

        [Fact]
        public void AChangedSymbolsArchiveIsRefusedAtEveryLoad()
        {
            // An empty archive, whose hash is not the one Symbols.vr beside the program holds
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string zip = Path.Combine(Directory.CreateDirectory(folder).FullName, "Symbols.zip");
            File.WriteAllBytes(zip, new byte[] { 0x50, 0x4b, 0x05, 0x06, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
            ICompressedBitmaps symbols = new CompressedBitmaps();
            try
            {
                Assert.Throws<SecurityException>(() => symbols.Load(zip, "Symbols/Symbol.xml"));
                Assert.Throws<SecurityException>(() => symbols.Load(zip, "Symbols/Symbol.xml"));
            }
            finally
            {
                ((IDisposable)symbols).Dispose();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A black borderless screen, the panel's size unless another is given.
        /// </summary>
        internal static Form NewScreen(int width = 800, int height = 480)
        {
            return new Form { ClientSize = new Size(width, height), FormBorderStyle = FormBorderStyle.None, Background = new BrushCF(Color.Black) };
        }

        /// <summary>
        /// Shows the screen and paints it on a bitmap of its client area.
        /// </summary>
        internal static Bitmap Paint(Form screen)
        {
            screen.Show();
            var bitmap = new Bitmap(screen.ClientSize.Width, screen.ClientSize.Height);
            screen.DrawToBitmap(bitmap, new Rectangle(Point.Empty, screen.ClientSize));
            return bitmap;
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
    }
}
