using System;
using System.Drawing;
using System.Drawing.Imaging;
using Resco.Controls.AdvancedComboBox;
using Steema.TeeChart.Pocket;
using Xunit;
using TeeLine = Steema.TeeChart.Styles.Line;
using TeeBar = Steema.TeeChart.Styles.Bar;

namespace Tests.Controls
{
    /// <summary>
    /// Windows Forms tests (they need the X display xvfb-run gives) run on their own, not beside
    /// the other test classes: run in parallel with them, Mono's Windows Forms now and then could
    /// not open the display.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public sealed class WindowsFormsCollection
    {
        public const string Name = "Windows Forms";
    }

    /// <summary>
    /// The stand-ins for Resco's mobile controls and Steema's TeeChart (stubs/Resco, stubs/TeeChart)
    /// behave as 030's touch combo box and trend/chart controls use them.
    /// </summary>
    [Collection(WindowsFormsCollection.Name)]
    public class StandInTests
    {
        private sealed class Item
        {
            public string Name { get; set; }

            public override string ToString()
            {
                return "item " + Name;
            }
        }

        [Fact]
        public void TouchComboBoxSelectsByIndexOrByDataAndReportsEachChangeOnce()
        {
            using (var box = new TouchComboBox())
            {
                var pump = new Item { Name = "Pump" };
                var valve = new Item { Name = "Valve" };
                box.Items.Add(new BoundItem(0, 1, 2, 0, pump, null));
                box.Items.Add(new BoundItem(0, 1, 2, 1, valve, null));
                int changes = 0;
                box.SelectedValueChanged += (sender, e) => changes++;

                Assert.Equal(-1, box.SelectedIndex);
                Assert.Null(box.SelectedItem);

                box.SelectedItem = valve;
                Assert.Equal(1, box.SelectedIndex);
                Assert.Same(valve, box.SelectedItem);
                Assert.Equal(1, changes);

                box.SelectedIndex = 1;
                Assert.Equal(1, changes);

                box.SelectedIndex = 7;
                Assert.Equal(-1, box.SelectedIndex);
                Assert.Equal(2, changes);

                box.SelectedIndex = 1;
                box.Items.RemoveAt(1);
                Assert.Equal(-1, box.SelectedIndex);
            }
        }

        [Fact]
        public void TouchComboBoxLoadsDelayedItemsUntilTheHandlerStops()
        {
            using (var box = new TouchComboBox { DelayLoad = true })
            {
                string[] names = { "Low", "Mid", "High" };
                box.ItemAdding += (sender, e) =>
                {
                    if (e.Index >= names.Length)
                    {
                        e.Cancel = true;
                        return;
                    }

                    e.ListItem = new BoundItem(0, 1, 2, e.Index, names[e.Index], null);
                };

                box.LoadDataManually();

                Assert.Equal(3, box.Items.Count);
                box.SelectedIndex = 2;
                Assert.Equal("High", box.SelectedItem);
            }
        }

        [Fact]
        public void ChartDrawsItsLineSeriesInTheSeriesColourAndNothingOnceCleared()
        {
            using (var chart = new TChart { Width = 200, Height = 150 })
            {
                chart.Legend.Visible = false;
                var line = new TeeLine(chart.Chart) { Color = Color.FromArgb(255, 0, 0) };
                line.LinePen.Width = 3;
                chart.Series.Add(line);
                for (int i = 0; i <= 10; i++)
                {
                    line.Add(i, i * i);
                }

                Assert.Equal(11, line.Count);
                Assert.True(CountPixels(chart, Color.FromArgb(255, 0, 0)) > 100);

                line.Clear();
                Assert.Equal(0, line.Count);
                Assert.Equal(0, CountPixels(chart, Color.FromArgb(255, 0, 0)));
            }
        }

        [Fact]
        public void ChartDrawsTallerBarsForLargerValues()
        {
            using (var chart = new TChart { Width = 200, Height = 150 })
            {
                chart.Legend.Visible = false;
                var bars = new TeeBar(chart.Chart) { Color = Color.FromArgb(0, 0, 255) };
                chart.Series.Add(bars);
                bars.Add(1.0);
                bars.Add(4.0);

                using (var bitmap = Draw(chart))
                {
                    int left = ColumnHeight(bitmap, 0, bitmap.Width / 2, Color.FromArgb(0, 0, 255));
                    int right = ColumnHeight(bitmap, bitmap.Width / 2, bitmap.Width, Color.FromArgb(0, 0, 255));
                    Assert.True(left > 0);
                    Assert.True(right > 2 * left);
                }
            }
        }

        private static Bitmap Draw(TChart chart)
        {
            var bitmap = new Bitmap(chart.Width, chart.Height, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                chart.Draw(graphics);
            }

            return bitmap;
        }

        private static int CountPixels(TChart chart, Color color)
        {
            using (Bitmap bitmap = Draw(chart))
            {
                int count = 0;
                for (int x = 0; x < bitmap.Width; x++)
                {
                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
                        {
                            count++;
                        }
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// The tallest run of the colour in any pixel column between the two x positions.
        /// </summary>
        private static int ColumnHeight(Bitmap bitmap, int fromX, int toX, Color color)
        {
            int tallest = 0;
            for (int x = fromX; x < toX; x++)
            {
                int height = 0;
                for (int y = 0; y < bitmap.Height; y++)
                {
                    if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
                    {
                        height++;
                    }
                }

                tallest = Math.Max(tallest, height);
            }

            return tallest;
        }
    }
}
