using System.Drawing;
using Peldevio.ApplicationFramework.Tools.NavigationManager;
using Syncfusion.Windows.Forms.Diagram;
using Xunit;

namespace Tests.IdeTools
{
    public class NavigationTreeLayoutTests
    {
        [Fact]
        public void TheLinkingScreenIsARootOnTheFirstRowAndTheLinkedScreenGoesOneRowBelow()
        {
            var model = new Model { Bounds = new RectangleF(0, 0, 400, 300) };
            var start = new ScreenSymbol(200, 200, 100, 95, "Start");
            var details = new ScreenSymbol(200, 200, 100, 95, "Details");
            model.AppendChild(start);
            model.AppendChild(details);
            model.AppendChild(new LinkSymbol(start, details, CompassHeading.None, CompassHeading.None));

            Assert.True(new TreeLayoutManager(model, 0f, 20, 30, 10).UpdateLayout(null));

            // margin 10 for the root; the next row is one symbol height plus the vertical spacing lower
            Assert.Equal(10f, start.Y);
            Assert.Equal(10f + 95f + 30f, details.Y);
        }
    }
}
