using System;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Controls.Screen.Momentary.MessageFilters;
using Xunit;

namespace Tests.IdeControls
{
    public class DesktopMessageFilterTests
    {
        [Fact]
        public void TheDesktopMouseFilterReportsLeftButtonPressAndReleaseAndNeverSwallowsAMessage()
        {
            var filter = new MouseUpDownMessageFilter();
            int downs = 0, ups = 0;
            filter.OnMouseDown += (s, e) => downs++;
            filter.OnMouseUp += (s, e) => ups++;

            foreach (int msg in new[] { 0x0201, 0x0202, 0x0204, 0x0200 })
            {
                var m = Message.Create(IntPtr.Zero, msg, IntPtr.Zero, IntPtr.Zero);
                Assert.False(((IMessageFilter)filter).PreFilterMessage(ref m));
            }

            Assert.Equal(1, downs);
            Assert.Equal(1, ups);
        }
    }
}
