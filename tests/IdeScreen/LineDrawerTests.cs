using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Layout;
using Xunit;

namespace Tests.IdeScreen
{
    /// <summary>
    /// Drawing a line with Shift held turns it to the nearest horizontal or vertical: the angle
    /// the line is rotated by brings it exactly there.
    /// </summary>
    public sealed class LineDrawerTests
    {
        [Theory]
        [InlineData(30.0, -30f)]
        [InlineData(-30.0, 30f)]
        [InlineData(80.0, 10f)]
        public void GetSnapAngleDegree_TurnsTheLineOntoTheNearestAxis(double lineAngle, float rotation)
        {
            var drawer = new LineDrawer(null);

            Assert.Equal(rotation, drawer.GetSnapAngleDegree(lineAngle));
        }
    }
}
